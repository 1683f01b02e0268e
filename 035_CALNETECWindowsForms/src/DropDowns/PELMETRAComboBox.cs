/*
 * Extends the WinForms ComboBox with data-entry behaviour that sits on inherited control state and
 * a few private flags. Custom events are stored in the inherited Events list under private key
 * objects and fired through Raise helpers. The _uiEvents status stack decides whether text changes
 * are forwarded, so SetTextProgrammatically, OnTextChanged and OnPELMETRADataChangedNotification
 * all depend on it. The explicit interface members let an external edit context menu check which
 * commands apply and run them against the selected text. Three WinForms timers are created only
 * when first needed and go into the _components container, which Dispose releases.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel.Design;

using CALNETEC.Common;
using CALNETEC.Common.Delegates;
using CALNETEC.Windows.Forms.Menus;
using CALNETEC.Windows.Forms.EditForms;
using CALNETEC.Windows.Forms.TextBoxes;
using CALNETEC.Windows.Forms.ClipBoard;

namespace CALNETEC.Windows.Forms.DropDowns
{
    /// <summary>
    /// Combo box for data-entry forms: read-only mode, Enter-to-Tab, select-all on first click,
    /// delayed text-change and paste events, items loaded only while focused, and an edit context
    /// menu bound through the PELMETRA member interfaces.
    /// </summary>
    public class PELMETRAComboBox : System.Windows.Forms.ComboBox, 
        IReadOnlyControllable, 
        IE2KEditTextContextMenuMember, IE2KFormEditBaseTextContextMenuMember, IE2KEditTextContextMenuCapabilitiesProvider,
        IE2KBoldFontConsumer
    {
        /// <summary>
        /// Handlers are looked up by the identity of this key object, and each event has its own
        /// key, so handlers for different events never mix in the shared Events list.
        /// </summary>
        private object _eventKeyPELMETRASelectedValueChanged = new Object();

        /// <summary>
        /// Raised from OnSelectedValueChanged, and only when SelectedValue can be cast to
        /// AnnotatedListItem; other selected values do not raise it.
        /// </summary>
        [Category("PELMETRAComboBox")]
        [Description("Dieses Event kommt, wenn die DataSource eine AnnotatetList ist; und zwar beim SelectedValueChanged.")]
        public event E2KALISelectedEventHandler PELMETRASelectedValueChanged
        {
            add
            {
                Events.AddHandler(_eventKeyPELMETRASelectedValueChanged, value);
            }
            remove
            {
                Events.RemoveHandler(_eventKeyPELMETRASelectedValueChanged, value);
            }
        }
        /// <summary>
        /// Returns true once at least one handler has been added, so a subclass can skip building
        /// event arguments when nobody listens.
        /// </summary>
        protected bool IsHookedPELMETRASelectedValueChanged()
        {
            return (Events[_eventKeyPELMETRASelectedValueChanged] != null);
        }
        /// <summary>
        /// The delegate read from Events is null when no handler is registered, and then the call
        /// does nothing.
        /// </summary>
        private void RaisePELMETRASelectedValueChanged(object ySender, E2KALISelectedEventArgs yArgs)
        {
            E2KALISelectedEventHandler f;

            f = Events[_eventKeyPELMETRASelectedValueChanged] as E2KALISelectedEventHandler;
            if (f != null)
            {
                f(ySender, yArgs);
            }
        }

        /// <summary>
        /// Key for TextPasted, which the context-menu Paste raises after it replaces the text.
        /// </summary>
        private object _eventKeyTextPasted = new Object();

        [Category("PELMETRAComboBox")]
        public event System.EventHandler TextPasted
        {
            add
            {
                Events.AddHandler(_eventKeyTextPasted, value);
            }
            remove
            {
                Events.RemoveHandler(_eventKeyTextPasted, value);
            }
        }
        protected bool IsHookedTextPasted()
        {
            return (Events[_eventKeyTextPasted] != null);
        }
        private void RaiseTextPasted(object ySender, System.EventArgs yArgs)
        {
            System.EventHandler f;

            f = Events[_eventKeyTextPasted] as System.EventHandler;
            if (f != null)
            {
                f(ySender, yArgs);
            }
        }

        /// <summary>
        /// Key for DelayedTextChanged, which is raised from OnDelayedTextChanged when the delay
        /// timer ticks.
        /// </summary>
        private object _eventKeyDelayedTextChanged = new Object();

        [Category("PELMETRAComboBox")]
        public event System.EventHandler DelayedTextChanged
        {
            add
            {
                Events.AddHandler(_eventKeyDelayedTextChanged, value);
            }
            remove
            {
                Events.RemoveHandler(_eventKeyDelayedTextChanged, value);
            }
        }
        protected bool IsHookedDelayedTextChanged()
        {
            return (Events[_eventKeyDelayedTextChanged] != null);
        }
        private void RaiseDelayedTextChanged(object ySender, System.EventArgs yArgs)
        {
            System.EventHandler f;

            f = Events[_eventKeyDelayedTextChanged] as System.EventHandler;
            if (f != null)
            {
                f(ySender, yArgs);
            }
        }

        /// <summary>
        /// The list is created on first access, and the field being non-null is what turns on
        /// focus-driven loading in OnGotFocus and OnLostFocus. Even reading this property once
        /// makes Items be cleared on every focus loss from then on.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public System.Collections.Generic.List<string> ItemsJITCollection
        {
            get
            {
                if (_itemsJITCollection == null)
                {
                    _itemsJITCollection = new List<string>();
                }
                return _itemsJITCollection;
            }
        }
        /// <summary>
        /// Replaces only the stored list; the visible Items change at the next GotFocus, not now.
        /// </summary>
        public void SetItemsJITCollection(params string[] yValues)
        {
            this.ItemsJITCollection.Clear();
            this.ItemsJITCollection.AddRange(yValues);
        }
        /// <summary>
        /// Fills Items directly; if a JIT list exists, these items are replaced at the next
        /// GotFocus and removed at the next LostFocus.
        /// </summary>
        public void SetItemsCollection(params string[] yValues)
        {
            Items.Clear();
            Items.AddRange(yValues);
        }

        /// <summary>
        /// Timers created with this container belong to it, so disposing the container in Dispose
        /// disposes every timer this class started.
        /// </summary>
        protected System.ComponentModel.IContainer _components = new System.ComponentModel.Container();
        /// <summary>
        /// OnTextChanged and OnPELMETRADataChangedNotification read _uiEvents.Enabled;
        /// SetTextProgrammatically pushes a section onto this same stack.
        /// </summary>
        protected StatusStack _uiEvents = new StatusStack();

        public PELMETRAComboBox()
            : base()
        {
            // Only in active run mode is the current style recorded as the one to restore when
            // ReadOnly goes back to false.
            if (CALNETECRunMode.Active)
            {
                _dropDownStyle = DropDownStyle;
             }
        }

        /// <summary>
        /// The container is disposed first, which also takes down the timers it owns; the timer
        /// fields are then cleared.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (_components != null))
            {
                _components.Dispose();
            }

            timerDelayedTextChange = null;
            timerSetFocus = null;
            timerMultiPurpose = null;

            base.Dispose(disposing);
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(false)]
        [Category("Behavior")]
        public bool ReadOnly
        {
            get
            {
                return _readOnly;
            }
            set
            {
                // Acts only on a real change. Setting true twice would otherwise save the
                // already-switched Simple style as the style to restore.
                if (_readOnly != value)
                {
                    _readOnly = value;
                    XShowReadOnly();
                }
            }
        }
        /// <summary>
        /// Re-invokes itself on the UI thread when called from another thread. Entering read-only
        /// saves the current style before switching to Simple, and leaving it restores that saved
        /// style, so the two branches must alternate.
        /// </summary>
        private void XShowReadOnly()
        {
            if (InvokeRequired)
            {
                this.Invoke(new MethodInvoker(XShowReadOnly));
                return;
            }

            if (_readOnly)
            {
                this.BackColor = SystemColors.Control;
                _dropDownStyle = this.DropDownStyle;
                this.DropDownStyle = ComboBoxStyle.Simple;
            }
            else
            {
                this.BackColor = SystemColors.Window;
                this.DropDownStyle = _dropDownStyle;
            }
        }

        /// <summary>
        /// In read-only mode typed characters are discarded by marking them handled; OnKeyDown
        /// still runs, so Enter-to-Tab keeps working.
        /// </summary>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if (this.ReadOnly)
            {
                e.Handled = true;
            }
            else
            {
                base.OnKeyPress(e);
            }
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(true)]
        [Category("PELMETRAComboBox")]
        [Description("Soll diese Combobox das EditContextMenu der FormEditBase triggern?")]
        public bool AttachToEditContextMenu
        {
            get
            {
                return _attachToEditContextMenu;
            }
            set
            {
                _attachToEditContextMenu = value;
            }
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(false)]
        [Category("PELMETRAComboBox")]
        public bool SelectOnEnter
        {
            get
            {
                return _selectOnEnter;
            }
            set
            {
                _selectOnEnter = value;
            }
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(false)]
        [Category("PELMETRAComboBox")]
        public bool TransformEnterToTab
        {
            get
            {
                return _transformEnterToTab;
            }
            set
            {
                _transformEnterToTab = value;
            }
        }

        [Category("PELMETRAComboBox")]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(true)]
        [Description("setzt Enabled, aber widerspiegelt den Status DIESES Controls und nicht des Parents(Forms)")]
        public bool Available
        {
            get
            {
                return _available;
            }
            set
            {
                _available = value;
                this.Enabled = value;
            }
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(0)]
        [Category("PELMETRAComboBox")]
        [Description("Soll diese Combobox ein DelayedTextChangeEvent feuern? Zeit im ms, 0 bedeutet deaktiviert!")]
        public int TextChangedDelayIntervall
        {
            get
            {
                return _textChangedDelay;
            }
            set
            {
                _textChangedDelay = value;
            }
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(false)]
        [Category("PELMETRAComboBox")]
        public bool Bold
        {
            get
            {
                return _bold;
            }
            set
            {
                _bold = value;
            }
        }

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

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool IsTextEmpty
        {
            get
            {
                return (TextTrimmed == "");
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual string TextTrimmed
        {
            get
            {
                return this.Text.Trim();
            }
        }

        /// <summary>
        /// The assignment runs inside a section taken from _uiEvents and released when the using
        /// block ends, including when the assignment throws.
        /// </summary>
        public void SetTextProgrammatically(string yText)
        {
            using (_uiEvents.PushPopSection())
            {
                OnSetTextProgrammatically(yText);
            }
        }

        /// <summary>
        /// Override point for subclasses that need to transform the text before it is assigned.
        /// </summary>
        protected virtual void OnSetTextProgrammatically(string yText)
        {
            this.Text = yText;
        }

        /// <summary>
        /// Maps a notification to base TextChanged. Suppress does nothing, Forced always raises it,
        /// and the two text-change kinds raise it only while _uiEvents is enabled; any other value
        /// is ignored. Calling base directly skips this class's OnTextChanged, so the delay timer
        /// is not restarted here.
        /// </summary>
        protected virtual void OnPELMETRADataChangedNotification(PELMETRANotificationEventType yNotification)
        {
            switch (yNotification)
            {
                case PELMETRANotificationEventType.SuppressNotification:
                    break;
                case PELMETRANotificationEventType.ForcedNotification:
                    base.OnTextChanged(EventArgs.Empty);
                    break;
                default:
                    if
                    (
                        _uiEvents.Enabled
                        &&
                        (yNotification == PELMETRANotificationEventType.ControlTextChange || yNotification == PELMETRANotificationEventType.TimerTextChange)
                    )
                    {
                        base.OnTextChanged(EventArgs.Empty);
                    }
                    break;
            }
        }

        /// <summary>
        /// Stopping first makes each change restart the countdown. With a delay of 500 and
        /// keystrokes 200 ms apart, DelayedTextChanged fires once, 500 ms after the last keystroke.
        /// While _uiEvents is disabled, neither TextChanged nor the timer runs.
        /// </summary>
        protected override void OnTextChanged(System.EventArgs e)
        {
            StopTimerDelayedTextChange();
            if (_uiEvents.Enabled)
            {
                base.OnTextChanged(e);
                if (this.Focused && (this._textChangedDelay > 0))
                {
                    StartTimerDelayedTextChange();
                }
            }
        }

        /// <summary>
        /// In JIT mode, Items is rebuilt from the stored list each time focus arrives, so edits to
        /// that list show up at the next focus.
        /// </summary>
        protected override void OnGotFocus(System.EventArgs e)
        {
            base.OnGotFocus(e);
            if (_itemsJITCollection != null)
            {
                if (this.Items.Count > 0)
                {
                    this.Items.Clear();
                }
                this.Items.AddRange(_itemsJITCollection.ToArray());
            }
        }

        protected override void OnLostFocus(System.EventArgs e)
        {
            base.OnLostFocus(e);
            // Resetting the flag means the next click after refocusing selects all again.
            _onClickFiredAfterGotFocus = false;

            // In JIT mode the list exists only while focused.
            if (_itemsJITCollection != null)
            {
                this.Items.Clear();
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            // Also re-arms select-all, so a click after the mouse leaves and returns selects the
            // text again.
            _onClickFiredAfterGotFocus = false;
        }

        private bool _onClickFiredAfterGotFocus;

        /// <summary>
        /// Selects all only on the first click after focus is gained or the mouse re-enters; later
        /// clicks place the caret normally. The flag is set even when SelectOnEnter is false.
        /// </summary>
        protected override void OnClick(System.EventArgs e)
        {
            base.OnClick(e);
            if (_onClickFiredAfterGotFocus == false)
            {
                if (_selectOnEnter)
                {
                    this.SelectionStart = 0;
                    this.SelectionLength = this.Text.Length;
                }
                _onClickFiredAfterGotFocus = true;
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            // Only a bare Enter is converted; Shift+Enter or Ctrl+Enter pass through. Handled and
            // SuppressKeyPress keep the Enter from reaching the control, and SendKeys queues a Tab
            // so focus moves to the next control.
            if ((e.Modifiers == Keys.None) && (e.KeyCode == Keys.Enter))
            {
                if (_transformEnterToTab)
                {
                    e.Handled = true;
                    e.SuppressKeyPress = true;
                    SendKeys.Send("{TAB}");
                }
            }
        }

        protected override void OnSelectedValueChanged(System.EventArgs e)
        {
            base.OnSelectedValueChanged(e);

            if (((this.SelectedValue as AnnotatedListItem) != null))
            {
                RaisePELMETRASelectedValueChanged(this, new E2KALISelectedEventArgs(this.SelectedValue as AnnotatedListItem));
            }
        }

        bool _pelmetraMouseWheelSelectionOnlyFocused;

        /// <summary>
        /// Marking the HandledMouseEventArgs handled stops WinForms from applying the default wheel
        /// scrolling, so the selection does not change. Base is still called, so MouseWheel
        /// subscribers are still notified.
        /// </summary>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            if (_pelmetraMouseWheelSelectionOnlyFocused && (this.Focused == false && DroppedDown == false))
            {
                HandledMouseEventArgs hmea = e as HandledMouseEventArgs;
                if (hmea != null)
                {
                    hmea.Handled = true;
                }
            }

            base.OnMouseWheel(e);
        }

        /// <summary>
        /// Returns the default only when no AnnotatedListItem is selected. Otherwise the Tag is
        /// cast to T, which throws if the Tag has another type, or if it is null and T is a value
        /// type.
        /// </summary>
        public virtual T GetSelectedItemTag<T>(T yDefaultTag)
        {
            if (this.GetSelectedItem() == null)
            {
                return yDefaultTag;
            }
            return (T)this.GetSelectedItem().Tag;
        }
        public object GetSelectedItemTag()
        {
            if (this.GetSelectedItem() == null)
            {
                return null;
            }
            return this.GetSelectedItem().Tag;
        }
        public AnnotatedListItem GetSelectedItem()
        {
            return this.SelectedItem as AnnotatedListItem;
        }
        /// <summary>
        /// Does nothing without a DataSource. An AnnotatedListItem argument is selected directly.
        /// Any other tag must be non-null and found by IndexOf before GetItemByTag is asked; every
        /// miss clears the selection.
        /// </summary>
        public void SetSelectedTag(object yTag)
        {
            if (this.DataSource != null)
            {
                if (yTag is AnnotatedListItem)
                {
                    AnnotatedListItem yALI = yTag as AnnotatedListItem;
                    SetSelectedItem(yALI);
                }
                else
                {
                    if ((yTag != null) && (this.DataSource.IndexOf(yTag) >= 0))
                    {
                        AnnotatedListItem yALI = this.DataSource.GetItemByTag(yTag) as AnnotatedListItem;
                        if (yALI != null)
                        {
                            SetSelectedItem(yALI);
                        }
                        else
                        {
                            SetSelectedItem(null);
                        }
                    }
                    else
                    {
                        SetSelectedItem(null);
                    }
                }
            }
        }
        /// <summary>
        /// Unlike SetSelectedItem, this clears even when no DataSource is set.
        /// </summary>
        public void ClearSelectedItem()
        {
            this.SelectedItem = null;
        }
        /// <summary>
        /// Without a DataSource the call is ignored, so the current selection remains.
        /// </summary>
        public void SetSelectedItem(AnnotatedListItem yALI)
        {
            if (this.DataSource != null)
            {
                this.SelectedItem = yALI;
            }
        }
        /// <summary>
        /// A name lookup that yields no AnnotatedListItem gives null through the as-cast, which
        /// clears the selection.
        /// </summary>
        public void SetSelectedItemByName(string yName)
        {
            if (this.DataSource != null)
            {
                AnnotatedListItem item = this.DataSource.GetItemByName(yName) as AnnotatedListItem;
                this.SelectedItem = item;
            }
        }

        /// <summary>
        /// Typed copy of the binding source; SetSelectedTag, SetSelectedItem and
        /// SetSelectedItemByName use it instead of the untyped base property.
        /// </summary>
        private AnnotatedList _dataSource;

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new AnnotatedList DataSource
        {
            get
            {
                return _dataSource;
            }
            // Sets the typed field and the base binding together, so the two never point at
            // different lists.
            set
            {
                _dataSource = value;
                base.DataSource = value;
            }
        }

        /// <summary>
        /// Style to restore when ReadOnly is turned off; it is set by the constructor in run mode
        /// and by each switch into read-only mode.
        /// </summary>
        private ComboBoxStyle _dropDownStyle;

        public new ComboBoxStyle DropDownStyle
        {
            get
            {
                return base.DropDownStyle;
            }
            set
            {
                base.DropDownStyle = value;
            }
        }

        /// <summary>
        /// Fills the JIT list with each item's Description or Name. The first line's property
        /// access creates the list, so the field is non-null in the loop. A null list argument
        /// throws in foreach.
        /// </summary>
        public void SetDataSourceAsItemsJITCollection(AnnotatedList yAnnotatedList, bool yUseDescription)
        {
            this.ItemsJITCollection.Clear();

            foreach (AnnotatedListItem ali in yAnnotatedList)
            {
                if (yUseDescription)
                {
                    _itemsJITCollection.Add(ali.Description);
                }
                else
                {
                    _itemsJITCollection.Add(ali.Name);
                }
            }
        }

        private bool _attachToEditContextMenu = true;
        private bool _available = true;

        bool IE2KFormEditBaseTextContextMenuMember.PELMETRAShouldAttachToFormEditBaseTextContextMenu
        {
            // Lets the owning form ask whether this control wants the shared edit menu, based on
            // AttachToEditContextMenu.
            get
            {
                return this.AttachToEditContextMenu;
            }
        }
        /// <summary>
        /// Attaches only when allowed, when no ContextMenuStrip is set yet, and when the style has
        /// an editable text part (not DropDownList). The owner's menu is then installed as this
        /// control's strip.
        /// </summary>
        void IE2KFormEditBaseTextContextMenuMember.PELMETRAAttachToFormEditBaseTextContextMenu(IE2KEditTextContextMenuOwner yParent)
        {
            if (_attachToEditContextMenu && (this.ContextMenuStrip == null) && this.DropDownStyle != ComboBoxStyle.DropDownList)
            {
                yParent.PELMETRAEditTextContextMenu.PELMETRASetContextMenuStripAndTrapEvents(this, true);
            }
        }

        /// <summary>
        /// Returns the current strip only if it implements IE2KEditTextContextMenu; a plain
        /// ContextMenuStrip or none gives null.
        /// </summary>
        private IE2KEditTextContextMenu PELMETRAEditContextMenu
        {
            get
            {
                if (this.ContextMenuStrip != null)
                {
                    return this.ContextMenuStrip as IE2KEditTextContextMenu;
                }
                return null;
            }
        }
        /// <summary>
        /// For the menu, read-only means disabled; this is separate from the class ReadOnly
        /// property, which keeps Enabled unchanged.
        /// </summary>
        bool IE2KEditTextContextMenuMember.ReadOnly
        {
            get
            {
                return !this.Enabled;
            }
            set
            {
                this.Enabled = !value;
            }
        }

        /// <summary>
        /// Open, Undo, Redo, multiline and multiline trim are reported as unavailable here, and
        /// their methods do nothing.
        /// </summary>
        bool IE2KEditTextContextMenuMember.CanOpen
        {
            get
            {
                return false;
            }
        }
        void IE2KEditTextContextMenuMember.Open()
        {
        }

        bool IE2KEditTextContextMenuMember.CanUndo
        {
            get
            {
                return false;
            }
        }

        bool IE2KEditTextContextMenuMember.CanRedo
        {
            get
            {
                return false;
            }
        }

        bool IE2KEditTextContextMenuMember.CanSelect
        {
            get
            {
                return this.CanSelect;
            }
        }

        bool IE2KEditTextContextMenuMember.Multiline
        {
            get
            {
                return false;
            }
        }


        void IE2KEditTextContextMenuMember.Undo()
        {
        }

        void IE2KEditTextContextMenuMember.Redo()
        {
        }

        /// <summary>
        /// Copies the selection to the clipboard, then removes it from the text.
        /// </summary>
        void IE2KEditTextContextMenuMember.Cut()
        {
            PELMETRAClipBoard.SetText(this.SelectedText);
            this.SelectedText = "";
        }

        void IE2KEditTextContextMenuMember.Copy()
        {
            PELMETRAClipBoard.SetText(this.SelectedText);
        }

        /// <summary>
        /// Replaces the whole text, not just the selection, with the trimmed clipboard text. For
        /// example "  ab " becomes "ab". The assignment goes through OnTextChanged before
        /// TextPasted is raised.
        /// </summary>
        void IE2KEditTextContextMenuMember.Paste()
        {
            this.Text = PELMETRAClipBoard.GetText().Trim();
            RaiseTextPasted(this, EventArgs.Empty);
        }

        void IE2KEditTextContextMenuMember.Delete()
        {
            // Removes only the selected part; Clear below empties the whole text.
            this.SelectedText = "";
        }

        void IE2KEditTextContextMenuMember.Clear()
        {
            this.Text = "";
        }

        bool IE2KEditTextContextMenuMember.CanTrimMultiLine
        {
            get
            {
                return false;
            }
        }

        void IE2KEditTextContextMenuMember.TrimMultiLines()
        {
        }

        /// <summary>
        /// A DropDownList has no editable text, so every verb is refused. Commands that change text
        /// also need Enabled and not ReadOnly. TEXT_TRIM is true for " ab" or "ab " but false for
        /// "ab", and the length check protects the index reads on empty text. Verbs not listed are
        /// passed to the shared text-box logic.
        /// </summary>
        bool IE2KEditTextContextMenuCapabilitiesProvider.TextBoxCan(string yCommandVerb)
        {
            bool ret = false;

            if (this.DropDownStyle == ComboBoxStyle.DropDownList)
            {
                return false;
            }

            switch (yCommandVerb)
            {
                case "TEXT_UNDO":
                case "TEXT_REDO":
                    ret = false;
                    break;
                case "TEXT_CUT":
                    ret = this.Enabled && this.ReadOnly == false && this.SelectionLength > 0;
                    break;
                case "TEXT_COPY":
                    ret = this.SelectionLength > 0;
                    break;
                case "TEXT_PASTE":
                    ret = this.Enabled && this.ReadOnly == false && PELMETRAClipBoard.ContainsText();
                    break;
                case "TEXT_DELETE":
                    ret = this.Enabled && this.ReadOnly == false && this.SelectionLength > 0;
                    break;
                case "TEXT_MARKALL":
                    ret = this.CanSelect;
                    break;
                case "TEXT_SEARCH":
                case "TEXT_REPLACE":
                    ret = false;
                    break;
                case "TEXT_TRIM":
                    ret = this.Enabled && this.ReadOnly == false && this.Text.Length > 0 && (Char.IsWhiteSpace(this.Text, 0) || (Char.IsWhiteSpace(this.Text, this.Text.Length - 1)));
                    break;
                default:
                    ret = PELMETRAContextMenuEditText.TextBoxCan(yCommandVerb, this);
                    break;
            }
            return ret;
        }

        /// <summary>
        /// Delay in milliseconds set through TextChangedDelayIntervall.
        /// </summary>
        private int _textChangedDelay;
        private System.Windows.Forms.Timer timerDelayedTextChange;

        /// <summary>
        /// Re-invokes on the UI thread when needed. The timer is created once inside _components.
        /// Interval is reread on every call, so property changes apply to the next countdown. Stop
        /// before Start resets a running countdown, and nothing starts without focus.
        /// </summary>
        protected void StartTimerDelayedTextChange()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(StartTimerDelayedTextChange));
                return;
            }

            if (_textChangedDelay > 0)
            {
                if (timerDelayedTextChange == null)
                {
                    timerDelayedTextChange = new System.Windows.Forms.Timer(_components);
                    timerDelayedTextChange.Tick += new EventHandler(_timerDelayedTextChange_Tick);
                }
                timerDelayedTextChange.Interval = _textChangedDelay;
                timerDelayedTextChange.Stop();
                if (this.Focused)
                {
                    timerDelayedTextChange.Start();
                }
            }
        }

        /// <summary>
        /// Stops only when a delay is configured and the timer exists.
        /// </summary>
        protected void StopTimerDelayedTextChange()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(StopTimerDelayedTextChange));
                return;
            }

            if ((_textChangedDelay > 0) && (timerDelayedTextChange != null))
            {
                timerDelayedTextChange.Stop();
            }
        }

        /// <summary>
        /// Stopping on the first tick makes the timer one-shot per text-change burst.
        /// </summary>
        private void _timerDelayedTextChange_Tick(object sender, EventArgs e)
        {
            timerDelayedTextChange.Stop();
            OnDelayedTextChanged(e);
        }

        /// <summary>
        /// Override point; the base version only raises DelayedTextChanged.
        /// </summary>
        protected virtual void OnDelayedTextChanged(System.EventArgs e)
        {
            RaiseDelayedTextChanged(this, e);
        }
        private System.Windows.Forms.Timer timerSetFocus;

        /// <summary>
        /// Re-invokes on the UI thread when needed. For a positive interval, the one-shot timer
        /// moves focus to this control after that many milliseconds, unless it already has focus
        /// when started. Zero or less does nothing.
        /// </summary>
        protected void StartTimerSetFocus(int yIntervall)
        {
            if (InvokeRequired)
            {
                this.Invoke(new IntTellerDelegate(StartTimerSetFocus), yIntervall);
                return;
            }

            if (yIntervall > 0)
            {
                if (timerSetFocus == null)
                {
                    timerSetFocus = new System.Windows.Forms.Timer(_components);
                    timerSetFocus.Tick += new EventHandler(timerFocus_Tick);
                }
                timerSetFocus.Interval = yIntervall;
                timerSetFocus.Stop();
                if (!this.Focused)
                {
                    timerSetFocus.Start();
                }
            }
        }

        protected void StopTimerSetFocus()
        {
            if (InvokeRequired)
            {
                this.Invoke(new MethodInvoker(StopTimerSetFocus));
                return;
            }

            if (timerSetFocus != null)
            {
                timerSetFocus.Stop();
            }
        }

        /// <summary>
        /// One-shot: stops before asking for focus.
        /// </summary>
        private void timerFocus_Tick(object sender, EventArgs e)
        {
            timerSetFocus.Stop();
            this.Focus();
        }

        private System.Windows.Forms.Timer timerMultiPurpose;

        private delegate void StartMultiPurposeTimerDelegate(string yCommand, int yIntervall, params PELMETRANameObjectPair[] yNOPs);

        /// <summary>
        /// Re-invokes on the UI thread when needed. The command and its name/object pairs are kept
        /// in the timer Tag, so restarting before a tick replaces the pending command. The interval
        /// must be at least 1, or WinForms throws when it is assigned.
        /// </summary>
        public void PELMETRAStartMultiPurposeTimer(string yCommand, int yIntervall, params PELMETRANameObjectPair[] yNOPs)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new StartMultiPurposeTimerDelegate(PELMETRAStartMultiPurposeTimer), yCommand, yIntervall, yNOPs);
                return;
            }

            if (timerMultiPurpose == null)
            {
                timerMultiPurpose = new System.Windows.Forms.Timer(_components);
                timerMultiPurpose.Tick += new EventHandler(timerMultiPurpose_Tick);
            }
            timerMultiPurpose.Stop();
            timerMultiPurpose.Tag = new PELMETRATimerWithCommandEventArgs(yCommand, yIntervall, yNOPs);
            timerMultiPurpose.Interval = yIntervall;
            timerMultiPurpose.Start();
        }

        private void timerMultiPurpose_Tick(object sender, EventArgs e)
        {
            OnMultiPurposeTick();
        }

        /// <summary>
        /// Stops the timer so each start yields one tick, then passes the stored command arguments
        /// to the virtual handler.
        /// </summary>
        private void OnMultiPurposeTick()
        {
            if (InvokeRequired)
            {
                this.Invoke(new MethodInvoker(OnMultiPurposeTick));
                return;
            }

            timerMultiPurpose.Stop();
            PELMETRATimerWithCommandEventArgs pelmetraTWCEA = timerMultiPurpose.Tag as PELMETRATimerWithCommandEventArgs;
            OnPELMETRAMultiPurposeTimerElapsed(pelmetraTWCEA);
        }

        /// <summary>
        /// Override point for subclasses; e.Command holds the command given to
        /// PELMETRAStartMultiPurposeTimer.
        /// </summary>
        protected virtual void OnPELMETRAMultiPurposeTimerElapsed(PELMETRATimerWithCommandEventArgs e)
        {
            switch (e.Command)
            {
                case "SOMETHING":
                    break;
            }
        }

        /// <summary>
        /// Cancels any pending command; safe to call before the timer was ever created.
        /// </summary>
        public void PELMETRAStopMultiPurposeTimer()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(PELMETRAStopMultiPurposeTimer));
                return;
            }

            if (timerMultiPurpose != null)
            {
                timerMultiPurpose.Stop();
            }
        }


        /// <summary>
        /// These explicit members pass the menu's requests straight through to the matching Control
        /// or ComboBox members.
        /// </summary>
        string IE2KEditTextContextMenuMember.Name
        {
            get
            {
                return this.Name;
            }
            set
            {
                this.Name = value;
            }
        }

        string IE2KEditTextContextMenuMember.SelectedText
        {
            get
            {
                return this.SelectedText;
            }
            set
            {
                this.SelectedText = value;
            }
        }

        bool IE2KEditTextContextMenuMember.Enabled
        {
            get
            {
                return this.Enabled;
            }
            set
            {
                this.Enabled = value;
            }
        }

        bool IE2KEditTextContextMenuMember.Focus()
        {
            return this.Focus();
        }

        void IE2KEditTextContextMenuMember.Select()
        {
            this.Select();
        }
        void IE2KEditTextContextMenuMember.SelectAll()
        {
            this.SelectAll();
        }

        private List<string> _itemsJITCollection;
        private bool _bold;
        private bool _readOnly;
        private bool _transformEnterToTab;
        private bool _selectOnEnter;
    }
}
