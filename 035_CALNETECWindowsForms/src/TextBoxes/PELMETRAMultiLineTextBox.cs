/*
 * Provides a multi-line text box on top of PELMETRATextBox. It sets multi-line defaults, can cut
 * the text to a set number of lines and columns, reports rule violations and opens a dialog
 * editor. Keyboard and mouse input start a short one-shot timer, and its tick compares the stored
 * selection with the current one to raise SelectionChanged and TextPositionChanged; scroll and
 * wheel window messages raise ScrollPositionChanged directly. Text changes pass from OnTextChanged
 * into PELMETRAAutoCorrectText and PELMETRAValidateTextViaCheckErrors according to the flags in
 * MTXCorrectionSettings, and results reach subscribers through MultiLineTextValidated. The last
 * key and mouse event are kept in fields, so auto-correction can decide whether to move the caret
 * after it rewrites the lines.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.ComponentModel;
using CALNETEC.Windows.Forms.Menus;
using System.Drawing;
using System.Runtime.InteropServices;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Windows.Forms.Controls;

namespace CALNETEC.Windows.Forms.TextBoxes
{
    public class PELMETRAMultiLineTextBox : PELMETRATextBox, IE2KMultiLineTextBox
    {
        private PELMETRAContextMenuStrip _mtxEditorFormContextMenuStrip;

        /// <summary>
        /// Classifies the last key pressed. Of these values, only Any is tested later:
        /// PELMETRAAutoCorrectText restores the caret after a line split only when the last key was
        /// Any.
        /// </summary>
        public enum EventKeyType
        {
            None,
            Paste,
            Delete,
            BackSpace,
            Any
        }

        /// <summary>
        /// WndProc compares incoming messages with these three constants, and a match raises
        /// ScrollPositionChanged after the base handler has processed the message.
        /// </summary>
        private const int WM_HSCROLL = 276;

        private const int WM_VSCROLL = 277;

        private const int WM_MOUSEWHEEL = 522;

        /// <summary>
        /// Each event key is a separate object per instance and serves only as the lookup key in
        /// the inherited Events list, so an event takes no list entry until a handler is attached.
        /// </summary>
        private object _eventKeySelectionChanged = new object();

        private object _eventKeyTextPositionChanged = new object();

        private object _eventKeyScrollPositionChanged = new object();

        private object _eventKeyMultiLineTextValidated = new object();

        private object _eventKeyBeforeShowFormEditor = new object();

        /// <summary>
        /// Created lazily by the first StartTimerSelectionMonitor call that finds a subscriber, and
        /// stays null while nobody listens to SelectionChanged or TextPositionChanged.
        /// </summary>
        private Timer timerSelectionMonitor;

        /// <summary>
        /// Set by the key and mouse handlers below. PELMETRAAutoCorrectText only acts on the KeyUp
        /// value, which both OnKeyDown and OnKeyUp store.
        /// </summary>
        public enum EventType
        {
            None,
            KeyUp,
            MouseClick,
            MouseMove
        }

        private EventType _lastEvent;

        private EventKeyType _lastKeyEvent;

        /// <summary>
        /// These settings objects are created with each instance and exposed through get-only
        /// properties marked DesignerSerializationVisibility.Content, so designer edits are written
        /// into these same instances.
        /// </summary>
        private PELMETRAMultiLineTextControlSettings _mtxEditorControlSettings = new PELMETRAMultiLineTextControlSettings();

        private PELMETRAMultiLineTextEditorFormSettings _mtxEditorFormSettings = new PELMETRAMultiLineTextEditorFormSettings();

        /// <summary>
        /// Both start at -1, so the first DetectSelectionChanged always sees a difference, because
        /// SelectionStart and SelectionLength are never negative. For example, a caret at 0 with no
        /// selection still fires once.
        /// </summary>
        private int _lastSelectionStart = -1;

        private int _lastSelectionLength = -1;

        private int _lastTextLength = -1;

        private PELMETRAMultiLineTextCorrectionSettings _mtxCorrectionSettings = new PELMETRAMultiLineTextCorrectionSettings();

        private PELMETRATextBoxContextMenuStyle _usePrivatePELMETRAContextMenuTextStyle;

        [Category("PELMETRAMultiLineTextBox")]
        public event PELMETRAMultiLineBeforeShowFormEditorEventHandler BeforeShowFormEditor
        {
            add
            {
                Events.AddHandler(_eventKeyBeforeShowFormEditor, value);
            }
            remove
            {
                Events.RemoveHandler(_eventKeyBeforeShowFormEditor, value);
            }
        }

        /// <summary>
        /// The Events list returns null for a key with no handlers, so this is true only while at
        /// least one handler is attached.
        /// </summary>
        protected bool IsHookedBeforeShowFormEditor()
        {
            return Events[_eventKeyBeforeShowFormEditor] != null;
        }

        private void RaiseBeforeShowFormEditor(object ySender, PELMETRAMultiLineBeforeShowFormEditorEventArgs yArgs)
        {
            // The type pattern fails on null, so raising an event with no subscribers does
            // nothing; the other Raise methods below follow the same rule.
            if (Events[_eventKeyBeforeShowFormEditor] is PELMETRAMultiLineBeforeShowFormEditorEventHandler handler)
            {
                handler(ySender, yArgs);
            }
        }

        [Category("PELMETRAMultiLineTextBox")]
        public event PELMETRAMultiLineTextValidationEventHandler MultiLineTextValidated
        {
            add
            {
                Events.AddHandler(_eventKeyMultiLineTextValidated, value);
            }
            remove
            {
                Events.RemoveHandler(_eventKeyMultiLineTextValidated, value);
            }
        }

        protected bool IsHookedMultiLineTextValidated()
        {
            return Events[_eventKeyMultiLineTextValidated] != null;
        }

        private void RaiseMultiLineTextValidated(object ySender, PELMETRAMultiLineTextValidationEventArgs yArgs)
        {
            if (Events[_eventKeyMultiLineTextValidated] is PELMETRAMultiLineTextValidationEventHandler handler)
            {
                handler(ySender, yArgs);
            }
        }

        [Category("PELMETRAMultiLineTextBox")]
        public event EventHandler ScrollPositionChanged
        {
            add
            {
                Events.AddHandler(_eventKeyScrollPositionChanged, value);
            }
            remove
            {
                Events.RemoveHandler(_eventKeyScrollPositionChanged, value);
            }
        }

        protected bool IsHookedScrollPositionChanged()
        {
            return Events[_eventKeyScrollPositionChanged] != null;
        }

        private void RaiseScrollPositionChanged(object ySender, EventArgs yArgs)
        {
            if (Events[_eventKeyScrollPositionChanged] is EventHandler eventHandler)
            {
                eventHandler(ySender, yArgs);
            }
        }

        [Category("PELMETRATextBox")]
        public event PELMETRATextPositionChangedEventHandler TextPositionChanged
        {
            add
            {
                Events.AddHandler(_eventKeyTextPositionChanged, value);
            }
            remove
            {
                Events.RemoveHandler(_eventKeyTextPositionChanged, value);
            }
        }

        protected bool IsHookedTextPositionChanged()
        {
            return Events[_eventKeyTextPositionChanged] != null;
        }

        private void RaiseTextPositionChanged(object ySender, PELMETRATextPositionChangedEventArgs yArgs)
        {
            if (Events[_eventKeyTextPositionChanged] is PELMETRATextPositionChangedEventHandler handler)
            {
                handler(ySender, yArgs);
            }
        }

        [Category("PELMETRATextBox")]
        public event EventHandler SelectionChanged
        {
            add
            {
                Events.AddHandler(_eventKeySelectionChanged, value);
            }
            remove
            {
                Events.RemoveHandler(_eventKeySelectionChanged, value);
            }
        }

        /// <summary>
        /// StartTimerSelectionMonitor uses this with IsHookedTextPositionChanged, so no timer runs
        /// when neither event has a listener.
        /// </summary>
        protected bool IsHookedSelectionChanged()
        {
            return Events[_eventKeySelectionChanged] != null;
        }

        private void RaiseSelectionChanged(object ySender, EventArgs yArgs)
        {
            if (Events[_eventKeySelectionChanged] is EventHandler eventHandler)
            {
                eventHandler(ySender, yArgs);
            }
        }

        /// <summary>
        /// The Win32 GetCaretPos gives the caret position in client coordinates of the window that
        /// owns the caret. OnKeyDown uses it to place a context menu opened from the keyboard.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "GetCaretPos")]
        private static extern bool GetCaretPos(out Point lpPoint);

        /// <summary>
        /// The constructor and the ShouldSerialize/Reset pairs below read these defaults. They must
        /// stay in step with the DefaultValue attributes on the matching properties, or the
        /// designer and the property grid will disagree about what counts as default.
        /// </summary>
        protected bool GetDefaultAcceptsReturn()
        {
            return true;
        }

        protected bool GetDefaultAcceptsTab()
        {
            return false;
        }

        /// <summary>
        /// The same 32767 is the cut-off that SetMultiLineText and SetMultiLineTextProgrammatically
        /// apply with StringHelpers.Left.
        /// </summary>
        protected int GetDefaultMaxLength()
        {
            return 32767;
        }

        protected bool GetDefaultWordWrap()
        {
            return true;
        }

        protected ScrollBars GetDefaultScrollBars()
        {
            return ScrollBars.Vertical;
        }

        /// <summary>
        /// Redeclared with new so the property appears in this class's designer category; reading
        /// and writing go straight to base.ReadOnly.
        /// </summary>
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(false)]
        [Category("PELMETRAMultiLineTextBox")]
        public new bool ReadOnly
        {
            get
            {
                return base.ReadOnly;
            }
            set
            {
                base.ReadOnly = value;
            }
        }


        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string MultiLineText => base.Text;

        public virtual string GetMultiLineText()
        {
            return MultiLineText;
        }

        /// <summary>
        /// Assigning base.Text raises TextChanged when the text differs, so text set here goes
        /// through the correction and validation in OnTextChanged.
        /// </summary>
        public virtual void SetMultiLineText(string yText)
        {
            base.Text = StringHelpers.Left(yText, 32767);
        }

        /// <summary>
        /// Applies the same cut-off as SetMultiLineText, but assigns through the inherited
        /// SetTextProgrammatically instead of base.Text.
        /// </summary>
        public virtual void SetMultiLineTextProgrammatically(string yText)
        {
            SetTextProgrammatically(StringHelpers.Left(yText, 32767));
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRATextPosition TextPosition => PELMETRATextPosition.FromTextBox(this);

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override bool Multiline => base.Multiline;

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRAContextMenuStrip MTXEditorFormContextMenuStrip
        {
            get
            {
                return _mtxEditorFormContextMenuStrip;
            }
            set
            {
                _mtxEditorFormContextMenuStrip = value;
            }
        }

        [Browsable(true)]
        [DefaultValue(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("PELMETRAMultiLineTextBox")]
        [Description("Die Property AcceptsReturn, aber in dieser Section")]
        public new bool AcceptsReturn
        {
            get
            {
                return base.AcceptsReturn;
            }
            set
            {
                base.AcceptsReturn = value;
            }
        }

        /// <summary>
        /// The Windows Forms designer finds ShouldSerializeX and ResetX by name through reflection,
        /// even when they are private. The property is written to designer code only when it
        /// differs from its GetDefault value, and Reset sets it back to that value.
        /// </summary>
        private bool ShouldSerializeAcceptsReturn()
        {
            return !AcceptsReturn.Equals(GetDefaultAcceptsReturn());
        }

        private void ResetAcceptsReturn()
        {
            AcceptsReturn = GetDefaultAcceptsReturn();
        }

        [DefaultValue(false)]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("PELMETRAMultiLineTextBox")]
        [Description("Die Property AcceptsTab, aber in dieser Section")]
        public new bool AcceptsTab
        {
            get
            {
                return base.AcceptsTab;
            }
            set
            {
                base.AcceptsTab = value;
            }
        }

        private bool ShouldSerializeAcceptsTab()
        {
            return !AcceptsTab.Equals(GetDefaultAcceptsTab());
        }

        private void ResetAcceptsTab()
        {
            AcceptsTab = GetDefaultAcceptsTab();
        }

        [DefaultValue(true)]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("PELMETRAMultiLineTextBox")]
        [Description("Die Property WordWrap, aber in dieser Section")]
        public new bool WordWrap
        {
            get
            {
                return base.WordWrap;
            }
            set
            {
                base.WordWrap = value;
            }
        }

        private bool ShouldSerializeWordWrap()
        {
            return !WordWrap.Equals(GetDefaultWordWrap());
        }

        private void ResetWordWrap()
        {
            WordWrap = GetDefaultWordWrap();
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("PELMETRAMultiLineTextBox")]
        [Description("Die Property MaxLength, aber in dieser Section")]
        public override int MaxLength
        {
            get
            {
                return base.MaxLength;
            }
            set
            {
                base.MaxLength = value;
            }
        }

        /// <summary>
        /// MaxLength has no DefaultValue attribute, so this pair alone decides whether the designer
        /// serializes and resets it.
        /// </summary>
        private bool ShouldSerializeMaxLength()
        {
            return !MaxLength.Equals(GetDefaultMaxLength());
        }

        private void ResetMaxLength()
        {
            MaxLength = GetDefaultMaxLength();
        }

        [DefaultValue(ScrollBars.Vertical)]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("PELMETRAMultiLineTextBox")]
        [Description("Die Property ScrollBars, aber in dieser Section")]
        public new ScrollBars ScrollBars
        {
            get
            {
                return base.ScrollBars;
            }
            set
            {
                base.ScrollBars = value;
            }
        }

        private bool ShouldSerializeScrollBars()
        {
            return !ScrollBars.Equals(GetDefaultScrollBars());
        }

        private void ResetScrollBars()
        {
            ScrollBars = GetDefaultScrollBars();
        }

        /// <summary>
        /// CorrectionMode in these settings is a flags value read by OnTextChanged, OnValidated and
        /// OnDelayedTextChanged. The limits and options steer PELMETRAAutoCorrectText and
        /// PELMETRACheckTextErrors.
        /// </summary>
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Category("PELMETRAMultiLineTextBox")]
        public PELMETRAMultiLineTextCorrectionSettings MTXCorrectionSettings => _mtxCorrectionSettings;

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(false)]
        [Category("PELMETRAMultiLineTextBox")]
        [Description("Soll diese TextBox eine private Instanz vom TextEditMenu verwenden? Wird nur erzeugt, wenn this.ContextMenueStrip=null")]
        public override bool UsePrivatePELMETRAContextMenuEditText
        {
            get
            {
                return base.UsePrivatePELMETRAContextMenuEditText;
            }
            set
            {
                base.UsePrivatePELMETRAContextMenuEditText = value;
            }
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(PELMETRATextBoxContextMenuStyle.Edit)]
        [Category("PELMETRAMultiLineTextBox")]
        public PELMETRATextBoxContextMenuStyle UsePrivatePELMETRAContextMenuTextStyle
        {
            get
            {
                return _usePrivatePELMETRAContextMenuTextStyle;
            }
            set
            {
                // The field is assigned before the rebuild call, so the rebuild sees the new
                // style. It runs only on an actual change and passes true to
                // PELMETRAAddPrivateContextMenuEditText.
                // OnPELMETRACreatePrivatePELMETRAContextMenu reads this style.
                bool styleChanged = _usePrivatePELMETRAContextMenuTextStyle != value;
                _usePrivatePELMETRAContextMenuTextStyle = value;
                if (styleChanged)
                {
                    PELMETRAAddPrivateContextMenuEditText(true);
                }
            }
        }

        /// <summary>
        /// OnPELMETRAShowDialogTextEditor applies these control settings to the dialog's text
        /// control. It passes the form settings below to SetupDialog unless a BeforeShowFormEditor
        /// handler marks its arguments as handled.
        /// </summary>
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Category("PELMETRAMultiLineTextBoxEditor")]
        public PELMETRAMultiLineTextControlSettings MTXEditorControlSettings => _mtxEditorControlSettings;

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Category("PELMETRAMultiLineTextBoxEditor")]
        public PELMETRAMultiLineTextEditorFormSettings MTXEditorFormSettings => _mtxEditorFormSettings;

        public PELMETRAMultiLineTextBox()
        {
            // Every value comes from a GetDefault method, so a new control matches what the
            // ShouldSerialize methods treat as default, and the designer writes none of these
            // properties for an untouched instance.
            base.Multiline = true;
            base.AcceptsReturn = GetDefaultAcceptsReturn();
            base.AcceptsTab = GetDefaultAcceptsTab();
            base.MaxLength = GetDefaultMaxLength();
            base.WordWrap = GetDefaultWordWrap();
            base.ScrollBars = GetDefaultScrollBars();
        }

        protected override void WndProc(ref Message m)
        {
            // The base processes the message first, so the control has already scrolled when
            // subscribers read the position.
            base.WndProc(ref m);
            if (m.Msg == WM_HSCROLL || m.Msg == WM_VSCROLL || m.Msg == WM_MOUSEWHEEL)
            {
                RaiseScrollPositionChanged(this, EventArgs.Empty);
            }
        }


        protected virtual void OnSelectionChanged(EventArgs e)
        {
            RaiseSelectionChanged(this, e);
        }

        protected virtual void OnTextPositionChanged(PELMETRATextPositionChangedEventArgs yArgs)
        {
            RaiseTextPositionChanged(this, yArgs);
        }

        /// <summary>
        /// Compares with the values stored on the last change and raises both events together, even
        /// if only the start or only the length moved, then stores the new pair. For example,
        /// stored 5/0 and current 5/3 fire once and store 5/3; the next tick with 5/3 fires
        /// nothing.
        /// </summary>
        private void DetectSelectionChanged()
        {
            if (_lastSelectionStart != SelectionStart || _lastSelectionLength != SelectionLength)
            {
                OnSelectionChanged(EventArgs.Empty);
                OnTextPositionChanged(new PELMETRATextPositionChangedEventArgs(TextPosition));
                _lastSelectionStart = SelectionStart;
                _lastSelectionLength = SelectionLength;
            }
        }

        /// <summary>
        /// Does nothing without a subscriber. The timer is created once, with a 50 ms interval and
        /// the tick handler attached a single time; later calls only start it again.
        /// </summary>
        private void StartTimerSelectionMonitor()
        {
            if (IsHookedSelectionChanged() || IsHookedTextPositionChanged())
            {
                if (timerSelectionMonitor == null)
                {
                    timerSelectionMonitor = new Timer();
                    timerSelectionMonitor.Interval = 50;
                    timerSelectionMonitor.Tick += timerSelectionMonitor_Tick;
                }
                timerSelectionMonitor.Start();
            }
        }

        private void StopTimerSelectionMonitor()
        {
            if (timerSelectionMonitor != null)
            {
                timerSelectionMonitor.Stop();
            }
        }

        private void timerSelectionMonitor_Tick(object sender, EventArgs e)
        {
            // Stopping first makes the timer one-shot: each input event leads to a single check
            // about 50 ms later, when the key or click has already been processed and the new
            // selection can be read.
            StopTimerSelectionMonitor();
            DetectSelectionChanged();
        }

        /// <summary>
        /// The timer is stopped and disposed before base disposal whatever the disposing argument
        /// is, and any exception from that is ignored. Setting the field to null means a later
        /// StartTimerSelectionMonitor would create a new timer.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (timerSelectionMonitor != null)
            {
                try
                {
                    timerSelectionMonitor.Stop();
                    timerSelectionMonitor.Dispose();
                    timerSelectionMonitor = null;
                }
                catch
                {
                }
            }
            base.Dispose(disposing);
        }

        public void SetMultiLines(IEnumerable<string> yLines)
        {
            // AppendLine puts Environment.NewLine after every line, including the last, and
            // StringHelpers.RemoveTrailingString is then given "\r\n" for that trailing break. An
            // empty sequence yields an empty string; the result goes through SetMultiLineText and
            // its cut-off.
            StringBuilder stringBuilder = new StringBuilder();
            foreach (string yLine in yLines)
            {
                stringBuilder.AppendLine(yLine);
            }
            string yText = stringBuilder.ToString();
            SetMultiLineText(StringHelpers.RemoveTrailingString(yText, "\r\n"));
        }

        public string[] GetMultiLines(StringSplitOptions yStringSplitOptions = StringSplitOptions.None)
        {
            // Empty or whitespace-only text returns an empty array rather than one blank line.
            // Otherwise the text is split on "\r\n"; for example, "a\r\n\r\nb" gives three entries
            // with None and two with RemoveEmptyEntries.
            if (MultiLineText.Trim() == "")
            {
                return new string[0];
            }
            return MultiLineText.Split(new string[1] { "\r\n" }, yStringSplitOptions);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            _lastEvent = EventType.KeyUp;
            // KeyData includes the modifier keys, so only the exact combinations match:
            // Shift+Delete or Ctrl+Back count as Any, and Ctrl+V counts as Paste.
            _lastKeyEvent = e.KeyData == Keys.Delete ? EventKeyType.Delete : e.KeyData == Keys.Back ? EventKeyType.BackSpace : e.KeyData == (Keys.V | Keys.Control) ? EventKeyType.Paste : EventKeyType.Any;
            base.OnKeyDown(e);
            // Runs after base.OnKeyDown. Only a PELMETRAContextMenuStrip gets a position: for the
            // Apps key or Shift+F10, the two keyboard ways to ask for a context menu, the caret
            // point is stored as OpenPosition. Any exception here is swallowed, so key handling
            // goes on.
            if (ContextMenuStrip is PELMETRAContextMenuStrip contextMenu)
            {
                try
                {
                    if (e.KeyData == Keys.Apps || e.KeyData == (Keys.F10 | Keys.Shift))
                    {
                        if (GetCaretPos(out var lpPoint))
                        {
                            contextMenu.OpenPosition = lpPoint;
                        }
                    }
                }
                catch
                {
                }
            }
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            // Classifies the key the same way as OnKeyDown, then starts the selection check only
            // after base.OnKeyUp has run.
            _lastEvent = EventType.KeyUp;
            _lastKeyEvent = EventKeyType.None;
            if (e.KeyData == Keys.Delete)
            {
                _lastKeyEvent = EventKeyType.Delete;
            }
            else if (e.KeyData == Keys.Back)
            {
                _lastKeyEvent = EventKeyType.BackSpace;
            }
            else if (e.KeyData == (Keys.V | Keys.Control))
            {
                _lastKeyEvent = EventKeyType.Paste;
            }
            else
            {
                _lastKeyEvent = EventKeyType.Any;
            }
            base.OnKeyUp(e);
            StartTimerSelectionMonitor();
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            // The base handler runs before the event is recorded and before the delayed selection
            // check is scheduled.
            base.OnMouseClick(e);
            _lastEvent = EventType.MouseClick;
            StartTimerSelectionMonitor();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            // Only moves with a button held, as in drag-selecting, count; plain hovering neither
            // changes _lastEvent nor starts the timer.
            if (e.Button != MouseButtons.None)
            {
                _lastEvent = EventType.MouseMove;
                StartTimerSelectionMonitor();
            }
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsShowingVerticalScrollBar => PELMETRAMultiLineTextHelpers.IsShowingVerticalScrollBar(this);

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsShowingHorizontalScrollBar => PELMETRAMultiLineTextHelpers.IsShowingHorizontalScrollBar(this);

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Padding TextPortionPadding => PELMETRAMultiLineTextHelpers.GetTextPortionPadding(this);

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Rectangle GetTextPortion => PELMETRAMultiLineTextHelpers.GetTextPortion(this);

        protected override void OnValidated(EventArgs e)
        {
            base.OnValidated(e);
            // With AutoCorrect set, leaving the control forces a full correction. A forced
            // correction always returns true, so OnTextChanged is always called, with
            // ReallyChanged telling whether the text actually differs. That call re-enters this
            // class's OnTextChanged, which may correct and validate again.
            if (MTXCorrectionSettings.CorrectionMode.HasFlag(PELMETRAMultiLineTextCorrectionMode.AutoCorrect) && PELMETRAAutoCorrectText(yForceCorrection: true, out var yChanged))
            {
                OnTextChanged(new PELMETRAAutoCorrectTextChangedEventArgs
                {
                    ReallyChanged = yChanged
                });
            }
        }

        protected override void OnDelayedTextChanged(EventArgs e)
        {
            base.OnDelayedTextChanged(e);
            // Follows the base delayed notification with the same steps as
            // PELMETRAValidateTextViaCheckErrors: a fresh listener, a check, then
            // MultiLineTextValidated.
            if (MTXCorrectionSettings.CorrectionMode.HasFlag(PELMETRAMultiLineTextCorrectionMode.DelayedValidate))
            {
                CheckErrorListener yListener = new CheckErrorListener();
                PELMETRAMultiLineTextValidationEventArgs yArgs = new PELMETRAMultiLineTextValidationEventArgs(PELMETRACheckTextErrors(yListener), yListener);
                OnMultiLineTextValidated(yArgs);
            }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            _lastTextLength = TextLength;
            // Correction runs only while _uiEvents.Enabled is true. The Lines rewrites in
            // PELMETRAAutoCorrectText and the reads in PELMETRACheckTextErrors are wrapped in
            // _uiEvents.PushPopSection().
            if (_uiEvents.Enabled)
            {
                // A CorrectionMode of zero skips both steps. When AutoCorrect is set it takes
                // precedence: validation follows only if the unforced correction reports changed
                // text, and the Validate flag is not consulted.
                if (MTXCorrectionSettings.CorrectionMode != 0)
                {
                    if (MTXCorrectionSettings.CorrectionMode.HasFlag(PELMETRAMultiLineTextCorrectionMode.AutoCorrect))
                    {
                        if (PELMETRAAutoCorrectText(false))
                        {
                            PELMETRAValidateTextViaCheckErrors();
                        }
                    }
                    else if (MTXCorrectionSettings.CorrectionMode.HasFlag(PELMETRAMultiLineTextCorrectionMode.Validate))
                    {
                        PELMETRAValidateTextViaCheckErrors();
                    }
                }
                // A read-only menu, which OnPELMETRACreatePrivatePELMETRAContextMenu creates for
                // the ReadOnly style, gets ReApplyWorkText on every text change while UI events
                // are enabled.
                if (ContextMenuStrip is PELMETRAContextMenuReadOnlyText eItem)
                {
                    eItem.ReApplyWorkText();
                }
            }
        }

        public void PELMETRAValidateTextViaCheckErrors()
        {
            // Each call uses a new CheckErrorListener, so messages never carry over from an
            // earlier check. The arguments carry both the error flags and that listener.
            CheckErrorListener yListener = new CheckErrorListener();
            PELMETRAMultiLineTextValidationEventArgs yArgs = new PELMETRAMultiLineTextValidationEventArgs(PELMETRACheckTextErrors(yListener), yListener);
            OnMultiLineTextValidated(yArgs);
        }

        protected virtual void OnMultiLineTextValidated(PELMETRAMultiLineTextValidationEventArgs e)
        {
            RaiseMultiLineTextValidated(this, e);
        }

        public bool PELMETRAAutoCorrectText(bool yForceCorrection)
        {
            bool yChanged;
            return PELMETRAAutoCorrectText(yForceCorrection, out yChanged);
        }

        /// <summary>
        /// There are three paths. Forced: if any limit or split option is set, all text is re-split
        /// and capped. Unforced without a column limit: a re-split happens only for too many lines
        /// or, with SkipEmptyLines, an empty line before the last. Unforced with a column limit:
        /// the loop below rewrites on the first long line or either of those conditions.
        /// </summary>
        public bool PELMETRAAutoCorrectText(bool yForceCorrection, out bool yChanged)
        {
            PELMETRAMultiLineTextCorrectionSettings mTXCorrectionSettings = MTXCorrectionSettings;
            E2KGUIManager.DebugLog.AddIfActive("E2TextBoxes", "PELMETRAMultiTextBox.PELMETRAAutoCorrectText: {0} ForceCorrection={1} LimitMaxLines={2} LimitMaxColumns={3}", Name, yForceCorrection, mTXCorrectionSettings.LimitMaxLines, mTXCorrectionSettings.LimitMaxColumns);
            // Lines and Text are captured before any rewrite; lines feeds the checks, and oldText
            // decides yChanged at the end.
            string[] lines = Lines;
            string oldText = Text;
            if (yForceCorrection)
            {
                if (mTXCorrectionSettings.LimitMaxLines != 0 || mTXCorrectionSettings.LimitMaxColumns != 0 || mTXCorrectionSettings.LimitTextSplitOptions != 0)
                {
                    using (_uiEvents.PushPopSection())
                    {
                        int selectionStart = SelectionStart;
                        List<string> limitedLines = new List<string>(StringHelpers.SplitToLinesOfFixedLength(Text, mTXCorrectionSettings.LimitMaxColumns, mTXCorrectionSettings.LimitTextSplitOptions));
                        // A LimitMaxLines of zero or less means no line cap, so only the column
                        // and split options shape the result.
                        if (mTXCorrectionSettings.LimitMaxLines > 0 && limitedLines.Count > mTXCorrectionSettings.LimitMaxLines)
                        {
                            limitedLines.E2XLimitToFirst(mTXCorrectionSettings.LimitMaxLines);
                        }
                        Lines = limitedLines.ToArray();
                        // The caret offset is restored after the rewrite and clamped when the text
                        // got shorter. For example, a caret at 120 in text cut to 80 characters
                        // ends at 80.
                        if (selectionStart > Text.Length)
                        {
                            selectionStart = Text.Length;
                        }
                        SelectionStart = selectionStart;
                    }
                }
            }
            else if (mTXCorrectionSettings.LimitMaxColumns == 0)
            {
                // LimitMaxColumns is zero on this path, so SplitToLinesOfFixedLength receives 0 as
                // the column limit. This path does not restore the caret.
                bool maxLinesExceeded = TooManyLines(MTXCorrectionSettings.LimitMaxLines, lines);
                bool blankLineToSkip = mTXCorrectionSettings.LimitTextSplitOptions.HasFlag(SplitToLinesOptions.SkipEmptyLines) && AnyLineBlankBetween();
                if (maxLinesExceeded || blankLineToSkip)
                {
                    using (_uiEvents.PushPopSection())
                    {
                        List<string> limitedLines = new List<string>(StringHelpers.SplitToLinesOfFixedLength(Text, mTXCorrectionSettings.LimitMaxColumns, mTXCorrectionSettings.LimitTextSplitOptions));
                        if (mTXCorrectionSettings.LimitMaxLines > 0 && limitedLines.Count > mTXCorrectionSettings.LimitMaxLines)
                        {
                            limitedLines.E2XLimitToFirst(mTXCorrectionSettings.LimitMaxLines);
                        }
                        Lines = limitedLines.ToArray();
                    }
                }
            }
            else
            {
                bool maxLinesExceeded = TooManyLines(MTXCorrectionSettings.LimitMaxLines, lines);
                bool blankLineToSkip = mTXCorrectionSettings.LimitTextSplitOptions.HasFlag(SplitToLinesOptions.SkipEmptyLines) && AnyLineBlankBetween();
                // The loop scans the captured lines and stops after the first rewrite, so the text
                // is rewritten at most once per call. If too many lines or a blank line to skip
                // was found, the very first line already triggers the rewrite.
                for (int i = 0; i < lines.Length; i++)
                {
                    if (!(lines[i].Length > mTXCorrectionSettings.LimitMaxColumns || maxLinesExceeded || blankLineToSkip))
                    {
                        continue;
                    }
                    using (_uiEvents.PushPopSection())
                    {
                        PELMETRATextPosition textPosition = TextPosition;
                        int selectionStart = SelectionStart;
                        List<string> limitedLines = new List<string>(StringHelpers.SplitToLinesOfFixedLength(Text, mTXCorrectionSettings.LimitMaxColumns, mTXCorrectionSettings.LimitTextSplitOptions));
                        bool linesCut = false;
                        if (mTXCorrectionSettings.LimitMaxLines > 0 && limitedLines.Count > mTXCorrectionSettings.LimitMaxLines)
                        {
                            limitedLines.E2XLimitToFirst(mTXCorrectionSettings.LimitMaxLines);
                            linesCut = true;
                        }
                        Lines = limitedLines.ToArray();
                        // The caret is put back only when no lines were dropped and the last input
                        // was an ordinary key. With LimitMaxColumns 10, typing past column 10
                        // splits the line, and the caret returns to its old offset.
                        if (!linesCut && _lastEvent == EventType.KeyUp && _lastKeyEvent == EventKeyType.Any)
                        {
                            SelectionStart = selectionStart;
                            if (textPosition.Column > mTXCorrectionSettings.LimitMaxColumns)
                            {
                                // 2 is the length of the "\r\n" that the Lines setter places
                                // between lines. Moving past the new break keeps the caret after
                                // the character just typed; Math.Min stops it at the end of the
                                // text.
                                SelectionStart = Math.Min(TextLength, selectionStart + 2);
                            }
                        }
                    }
                    break;
                }
            }
            yChanged = !Text.Equals(oldText);
            // The non-short-circuit | returns true for any forced call, even when the text did not
            // change; only unforced calls report actual change.
            return yChanged | yForceCorrection;
        }

        public PELMETRAMultiLineTextErrors PELMETRACheckTextErrors(CheckErrorListener yListener)
        {
            // Each rule is checked on its own, so several flags can combine and each adds one
            // message to the listener. Lines is read once and passed as the hint to every check.
            PELMETRAMultiLineTextErrors errors = PELMETRAMultiLineTextErrors.None;
            using (_uiEvents.PushPopSection())
            {
                string[] lines = Lines;
                if (TooManyLines(MTXCorrectionSettings.LimitMaxLines, lines))
                {
                    errors |= PELMETRAMultiLineTextErrors.MaxLinesExeeded;
                    yListener.AddError("Maximale Zeilenanzahl({0})überschritten!", MTXCorrectionSettings.LimitMaxLines);
                }
                if (TooManyColumns(MTXCorrectionSettings.LimitMaxColumns, lines))
                {
                    errors |= PELMETRAMultiLineTextErrors.MaxColumnsExceeded;
                    yListener.AddError("Maximale Spaltenanzahl({0})überschritten!", MTXCorrectionSettings.LimitMaxColumns);
                }
                // NoBlankLines uses AnyLineBlank, which also counts the last line. Auto-correction
                // instead uses AnyLineBlankBetween, which skips the last line.
                if (MTXCorrectionSettings.NoBlankLines && AnyLineBlank(lines))
                {
                    errors |= PELMETRAMultiLineTextErrors.AnyBlankLine;
                    yListener.AddError("Leerzeilen im Text nicht erlaubt!");
                }
                if (MTXCorrectionSettings.NoLeadingBlanks && AnyLineLeadingBlanks(lines))
                {
                    errors |= PELMETRAMultiLineTextErrors.StartingWhiteSpace;
                    yListener.AddError("Führende Leerzeichen im Text nicht erlaubt!");
                }
                if (MTXCorrectionSettings.NoTrailingBlanks && AnyLineTrailingBlanks(lines))
                {
                    errors |= PELMETRAMultiLineTextErrors.TrailingWhiteSpace;
                    yListener.AddError("Abschließende Leerzeichen im Text nicht erlaubt!");
                }
            }
            return errors;
        }

        /// <summary>
        /// A limit of zero or less disables the check. yLinesHint lets callers pass a snapshot
        /// instead of reading Lines again; for example, a limit of 3 with 4 lines returns true.
        /// </summary>
        public bool TooManyLines(int yLimitMaxLines, string[] yLinesHint = null)
        {
            if (yLimitMaxLines > 0)
            {
                string[] lines = yLinesHint ?? Lines;
                if (lines.Length > yLimitMaxLines)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True as soon as one line is longer than the limit; a limit of zero or less disables the
        /// check.
        /// </summary>
        public bool TooManyColumns(int yLimitMaxColumns, string[] yLinesHint = null)
        {
            if (yLimitMaxColumns > 0)
            {
                string[] lines = yLinesHint ?? Lines;
                foreach (string line in lines)
                {
                    if (line.Length > yLimitMaxColumns)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// An empty array returns false; any zero-length entry returns true.
        /// </summary>
        public bool AnyLineBlank(string[] yLinesHint = null)
        {
            string[] lines = yLinesHint ?? Lines;
            if (lines.Length != 0)
            {
                foreach (string line in lines)
                {
                    if (line.Length == 0)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public bool AnyLineBlankBetween(string[] yLinesHint = null)
        {
            string[] lines = yLinesHint ?? Lines;
            if (lines.Length > 1)
            {
                // Index i-1 runs from the second-to-last line down to the first, so the last
                // line is never tested.
                for (int i = lines.Length - 1; i > 0; i--)
                {
                    if (lines[i - 1].Length == 0)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Only the space character counts, so a leading tab does not trip this. When Lines is
        /// empty, Text itself is tested instead.
        /// </summary>
        public bool AnyLineLeadingBlanks(string[] yLinesHint = null)
        {
            string[] lines = yLinesHint ?? Lines;
            if (lines.Length != 0)
            {
                foreach (string line in lines)
                {
                    if (line.StartsWith(" "))
                    {
                        return true;
                    }
                }
            }
            else if (Text.StartsWith(" "))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same rules as the leading check, applied to the end of each line.
        /// </summary>
        public bool AnyLineTrailingBlanks(string[] yLinesHint = null)
        {
            string[] lines = yLinesHint ?? Lines;
            if (lines.Length != 0)
            {
                foreach (string line in lines)
                {
                    if (line.EndsWith(" "))
                    {
                        return true;
                    }
                }
            }
            else if (Text.EndsWith(" "))
            {
                return true;
            }
            return false;
        }

        protected internal override PELMETRAContextMenuStrip OnPELMETRACreatePrivatePELMETRAContextMenu(IContainer yContainer)
        {
            // The ReadOnly style gives a PELMETRAContextMenuReadOnlyText tied to this box; Edit
            // and every other style fall through to the base menu.
            switch (UsePrivatePELMETRAContextMenuTextStyle)
            {
                case PELMETRATextBoxContextMenuStyle.Edit:
                    break;
                case PELMETRATextBoxContextMenuStyle.ReadOnly:
                    return new PELMETRAContextMenuReadOnlyText(yContainer, this);
                default:
                    return base.OnPELMETRACreatePrivatePELMETRAContextMenu(yContainer);
            }
            return base.OnPELMETRACreatePrivatePELMETRAContextMenu(yContainer);
        }

        protected override void OnPELMETRAShowDialogTextEditor()
        {
            base.OnPELMETRAShowDialogTextEditor();
            // The dialog opens on a copy of the current Text, and the using block disposes it
            // however it closes.
            using (PELMETRADialogEditMultiLineText dialog = new PELMETRADialogEditMultiLineText(Text, null))
            {
                PELMETRAMultiLineBeforeShowFormEditorEventArgs yArgs = new PELMETRAMultiLineBeforeShowFormEditorEventArgs(dialog.MTXTextControl, MTXEditorFormSettings);
                RaiseBeforeShowFormEditor(this, yArgs);
                // A BeforeShowFormEditor handler receives the dialog's text control and this box's
                // form settings. Setting Handled makes SetupDialog use yArgs.FormSettings instead.
                if (yArgs.Handled)
                {
                    dialog.SetupDialog(yArgs.FormSettings, null);
                }
                else
                {
                    dialog.SetupDialog(MTXEditorFormSettings, null);
                }
                // Control settings are applied after SetupDialog, so they are the last settings
                // written to the dialog's text control.
                MTXEditorControlSettings.ApplyTo(dialog.MTXTextControl);
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    // Only OK writes back, through SetMultiLineText, so the length cut-off and the
                    // OnTextChanged correction both apply to the edited text.
                    SetMultiLineText(dialog.MultiLineText);
                }
            }
        }
    }
}
