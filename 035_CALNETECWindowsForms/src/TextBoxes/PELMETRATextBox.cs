/*
 * Extends the WinForms TextBox with filtering of typed characters by character class and a prompt
 * label shown while the box is empty. It also adds a write-protection label and separate colors
 * for the ReadOnly state, copy and delete quick labels, text drag and drop, regex validation
 * reported to an error provider found up the parent chain, and a delayed text-changed event. Child
 * labels, the tooltip and the timers are created lazily on first use and added to this control's
 * Controls or to the _components container; Dispose releases them. Programmatic text changes run
 * inside a _uiEvents section, so OnTextChanged can tell them apart from focused user edits, which
 * it marks as ManuallyChanged. Menu commands reach the box through explicit interface members,
 * either from a form-level edit menu it attaches to or from a private menu it creates itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Windows.Forms.ClipBoard;
using CALNETEC.Windows.Forms.EditForms;
using CALNETEC.Windows.Forms.Errors;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.Labels;
using CALNETEC.Windows.Forms.Menus;
using CALNETEC.Windows.Forms.UIEditors;

namespace CALNETEC.Windows.Forms.TextBoxes
{

    #region CALNETEC-BEREICH-: CALNETEC-Applicationglobale Typen

    /// <summary>
    /// The implemented interfaces let a shared edit context menu and the GUI layout system drive
    /// this box. Most of the menu-member interface is implemented explicitly at the end of the
    /// class and forwards to the base TextBox, so those commands add no public members of their
    /// own.
    /// </summary>
    public class PELMETRATextBox : TextBox, IE2KEditTextContextMenuMember, IE2KFormEditBaseTextContextMenuMember, IE2KEditTextContextMenuCapabilitiesProvider, IE2KGUILayoutSetAwareControl, IE2KBoldFontConsumer
    {
        #region Constructor-Region

        /// <summary>
        /// Container for the tooltip, the private context menu and the focus and multipurpose
        /// timers, all created with it; Dispose disposes it when disposing is true.
        /// </summary>
        protected IContainer _components = new System.ComponentModel.Container();

        /// <summary>
        /// The prompt padding is only computed at run time, because the PromptTextPadding setter
        /// re-lays out the prompt label then. The layout set is applied last so the prompt color is
        /// read from the current set.
        /// </summary>
        public PELMETRATextBox()
        {
            if (CALNETECRunMode.Active)
            {
                this.PromptTextPadding = this.GetDefaultPromptTextPadding();
            }

            // A throwaway TextBox supplies the default edit colors, so _lastEditForeColor and
            // _lastEditBackColor start non-empty and XShowReadOnlyColors restores these defaults,
            // rather than recording the current colors, the first time ReadOnly is left.
            using (TextBox tbTmp = new TextBox())
            {
                _lastEditForeColor = tbTmp.ForeColor;
                _lastEditBackColor = tbTmp.BackColor;
            }

            // The refresh type is passed along, but the base implementation ignores it and only
            // reads the prompt color.
            this.PELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType.InitializeComponent);
        }

        #endregion

        #region Event-Region

        /// <summary>
        /// Every event in this class stores its handlers in the inherited Events list under its own
        /// key object; only the key's identity matters, and reassigning the field would lose the
        /// handlers already added under it.
        /// </summary>
        private object _eventKeyDragDropTransformText = new();

        [Category(nameof(PELMETRATextBox))]
        public event PELMETRATextBoxTextTransformationEventHandler DragDropTransformText
        {
            add => this.Events.AddHandler(_eventKeyDragDropTransformText, value);
            remove => this.Events.RemoveHandler(_eventKeyDragDropTransformText, value);
        }

        /// <summary>
        /// Tells whether any handler is attached, so callers can skip building event args when
        /// nobody listens.
        /// </summary>
        protected Boolean IsHookedDragDropTransformText() => this.Events[_eventKeyDragDropTransformText] != null;

        /// <summary>
        /// Fetches the combined delegate and invokes it only when the stored entry has the expected
        /// handler type; with no handler attached the call does nothing.
        /// </summary>
        private void RaiseDragDropTransformText(Object ySender, PELMETRATextBoxTextTransformationEventArgs yArgs)
        {
            if (this.Events[_eventKeyDragDropTransformText] is PELMETRATextBoxTextTransformationEventHandler handler)
            {
                handler(ySender, yArgs);
            }
        }

        //##########################################################################

        private object _eventKeyTextPasted = new();

        /// <summary>
        /// Wird gefeuert, wenn der User per CTRL+v oder per MenuItem "Paste" aufruft!
        /// </summary>
        [Category(nameof(PELMETRATextBox))]
        public event EventHandler TextPasted
        {
            add => this.Events.AddHandler(_eventKeyTextPasted, value);
            remove => this.Events.RemoveHandler(_eventKeyTextPasted, value);
        }

        protected Boolean IsHookedTextPasted() => this.Events[_eventKeyTextPasted] != null;

        /// <summary>
        /// Raised from WndProc after the base has handled WM_PASTE, so handlers see the text with
        /// the paste already applied.
        /// </summary>
        private void RaiseTextPasted(Object ySender, EventArgs yArgs)
        {
            if (this.Events[_eventKeyTextPasted] is EventHandler handler)
            {
                handler(ySender, yArgs);
            }
        }

        //##########################################################################

        private object _eventKeyDelayedTextChanged = new();

        /// <summary>
        /// Wird nach der Timervorgabe getriggert.
        /// </summary>
        [Category(nameof(PELMETRATextBox))]
        public event EventHandler DelayedTextChanged
        {
            add => this.Events.AddHandler(_eventKeyDelayedTextChanged, value);
            remove => this.Events.RemoveHandler(_eventKeyDelayedTextChanged, value);
        }

        protected Boolean IsHookedDelayedTextChanged() => this.Events[_eventKeyDelayedTextChanged] != null;

        /// <summary>
        /// Called from the delayed-text timer's tick through OnDelayedTextChanged, once per burst
        /// of focused edits.
        /// </summary>
        private void RaiseDelayedTextChanged(Object ySender, EventArgs yArgs)
        {
            if (this.Events[_eventKeyDelayedTextChanged] is EventHandler handler)
            {
                handler(ySender, yArgs);
            }
        }

        //##########################################################################

        private Object _eventKeyTextSetProgrammatically = new();

        /// <summary>
        /// Wird bei Programmatischem Setzen gefeuert!
        /// </summary>
        [Category(nameof(PELMETRATextBox))]
        public event EventHandler TextSetProgrammatically
        {
            add => this.Events.AddHandler(_eventKeyTextSetProgrammatically, value);
            remove => this.Events.RemoveHandler(_eventKeyTextSetProgrammatically, value);
        }

        protected Boolean IsHookedTextSetProgrammatically() => this.Events[_eventKeyTextSetProgrammatically] != null;

        /// <summary>
        /// Raised by ClearTextProgrammatically, SetTextProgrammatically and
        /// AppendTextProgrammatically while their _uiEvents section is still open.
        /// </summary>
        private void RaiseTextSetProgrammatically(Object ySender, EventArgs yArgs)
        {
            if (this.Events[_eventKeyTextSetProgrammatically] is EventHandler handler)
            {
                handler(ySender, yArgs);
            }
        }

        //##########################################################################

        private Object _eventKeyTextChangedManually = new();

        /// <summary>
        /// Wird bei manuellen Texteingaben gefeuert...
        /// </summary>
        [Category(nameof(PELMETRATextBox))]
        public event EventHandler TextChangedManually
        {
            add => this.Events.AddHandler(_eventKeyTextChangedManually, value);
            remove => this.Events.RemoveHandler(_eventKeyTextChangedManually, value);
        }

        protected Boolean IsHookedTextChangedManually() => this.Events[_eventKeyTextChangedManually] != null;

        /// <summary>
        /// Raised from OnTextChanged only when _uiEvents is enabled and the box has focus;
        /// ManuallyChanged is set to true just before.
        /// </summary>
        private void RaiseTextChangedManually(Object ySender, EventArgs yArgs)
        {
            if (this.Events[_eventKeyTextChangedManually] is EventHandler handler)
            {
                handler(ySender, yArgs);
            }
        }

        //##########################################################################

        private Object _eventKeyTextBoxMouseMove = new();

        [Category(nameof(PELMETRATextBox))]
        public event PELMETRATextBoxMouseMoveEventHandler TextBoxMouseMove
        {
            add => this.Events.AddHandler(_eventKeyTextBoxMouseMove, value);
            remove => this.Events.RemoveHandler(_eventKeyTextBoxMouseMove, value);
        }

        protected Boolean IsHookedTextBoxMouseMove() => this.Events[_eventKeyTextBoxMouseMove] != null;

        /// <summary>
        /// Raised through OnPELMETRATextBoxMouseMove, and only while TrackMouseMoveEvent is true.
        /// </summary>
        private void RaiseTextBoxMouseMove(Object ySender, PELMETRATextBoxMouseMoveEventArgs yArgs)
        {
            if (this.Events[_eventKeyTextBoxMouseMove] is PELMETRATextBoxMouseMoveEventHandler handler)
            {
                handler(ySender, yArgs);
            }
        }

        //##########################################################################

        private Object _eventKeyShowDialogCustomTextEditor = new();

        //
        // Zusammenfassung:
        //     Dialog von außen je nach Wert aktivieren 
        [Category(nameof(PELMETRATextBox))]
        public event HandledEventHandler ShowDialogCustomTextEditor
        {
            add => this.Events.AddHandler(_eventKeyShowDialogCustomTextEditor, value);
            remove => this.Events.RemoveHandler(_eventKeyShowDialogCustomTextEditor, value);
        }

        protected Boolean IsHookedShowDialogCustomTextEditor() => this.Events[_eventKeyShowDialogCustomTextEditor] != null;

        /// <summary>
        /// A handler sets Handled to true to replace the built-in editor;
        /// PELMETRAShowDialogTextEditor then skips OnPELMETRAShowDialogTextEditor.
        /// </summary>
        private void RaiseShowDialogCustomTextEditor(Object ySender, HandledEventArgs yArgs)
        {
            if (this.Events[_eventKeyShowDialogCustomTextEditor] is HandledEventHandler handler)
            {
                handler(ySender, yArgs);
            }
        }

        //##########################################################################

        private object _eventKeyAllowedKeyPressing = new();

        [Description("MOSTLY IMPORTANT: event for custom checking when AllowedChars=CUSTOM")]
        [Category(nameof(PELMETRATextBox))]
        public event PELMETRAAllowedCharEventHandler AllowedKeyPressing
        {
            add => this.Events.AddHandler(_eventKeyAllowedKeyPressing, value);
            remove => this.Events.RemoveHandler(_eventKeyAllowedKeyPressing, value);
        }

        protected Boolean IsHookedAllowedKeyPressing() => this.Events[_eventKeyAllowedKeyPressing] != null;

        /// <summary>
        /// Unlike the private raisers this is protected virtual, so a derived class can decide
        /// Custom characters itself. OnKeyPress calls it only for a character that was already
        /// rejected while the Custom flag is set.
        /// </summary>
        protected virtual void OnAllowedKeyPressing(Object ySender, PELMETRAAllowedCharEventArgs yArgs)
        {
            if (this.Events[_eventKeyAllowedKeyPressing] is PELMETRAAllowedCharEventHandler handler)
            {
                handler(ySender, yArgs);
            }
        }

        #endregion

        #region E2KGUILayoutSetAware-Region

        /// <summary>
        /// Prompt label fore color, refreshed from the current layout set each time a layout set is
        /// applied, and read by SetPromptText and ShowLabelPromptText.
        /// </summary>
        private Color _textboxPromptColor = SystemColors.ControlDark;

        public void PELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType yRefreshType) => this.OnPELMETRAApplyGUILayoutSet(yRefreshType);

        /// <summary>
        /// Only caches the color; an already visible prompt label keeps its old color until
        /// SetPromptText or ShowLabelPromptText runs again.
        /// </summary>
        protected virtual void OnPELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType yRefreshType)
            => _textboxPromptColor = E2KGUILayout.CurrentSet.CommonColors.TextboxPromptColor.ForeColor;

        #endregion

        #region IE2KFormEditBaseTextContextMenuMember-Region

        /// <summary>
        /// The form-level menu owner checks this first; AttachToEditContextMenu set to false lets a
        /// box opt out.
        /// </summary>
        Boolean IE2KFormEditBaseTextContextMenuMember.PELMETRAShouldAttachToFormEditBaseTextContextMenu => this.AttachToEditContextMenu;

        /// <summary>
        /// Attaches only while no ContextMenuStrip is assigned, so a private or custom menu is not
        /// replaced by the form's shared one. The tooltip text is handed to the owner's tooltip
        /// only in that same case.
        /// </summary>
        void IE2KFormEditBaseTextContextMenuMember.PELMETRAAttachToFormEditBaseTextContextMenu(IE2KEditTextContextMenuOwner yParent)
        {
            if (_attachToEditContextMenu && this.ContextMenuStrip == null)
            {
                yParent.PELMETRAEditTextContextMenu.PELMETRASetContextMenuStripAndTrapEvents(this, true);

                if (yParent.PELMETRAToolTip != null && _toolTipText != null)
                {
                    yParent.PELMETRAToolTip.SetToolTip(this, _toolTipText);
                }
            }
        }

        /// <summary>
        /// Null when no strip is assigned or the assigned strip does not implement
        /// IE2KEditTextContextMenu.
        /// </summary>
        private IE2KEditTextContextMenu PELMETRAEditContextMenu => this.ContextMenuStrip != null ? this.ContextMenuStrip as IE2KEditTextContextMenu : null;

        /// <summary>
        /// Capability checks are delegated to a static helper of PELMETRAContextMenuEditText, with
        /// this box as the target.
        /// </summary>
        Boolean IE2KEditTextContextMenuCapabilitiesProvider.TextBoxCan(String yCommandVerb) 
            => PELMETRAContextMenuEditText.TextBoxCan(yCommandVerb, this);

        /// <summary>
        /// The menu's Open command is offered only while ProvideTextEditor is on; Open then goes
        /// through the same custom-handler check as a double-click.
        /// </summary>
        Boolean IE2KEditTextContextMenuMember.CanOpen => _provideTextEditor == true;

        void IE2KEditTextContextMenuMember.Open() => PELMETRAShowDialogTextEditor();

        /// <summary>
        /// Redo is always reported unavailable, and the matching Redo member below does nothing.
        /// </summary>
        Boolean IE2KEditTextContextMenuMember.CanRedo => false;

        /// <summary>
        /// Trimming lines is offered only for multiline boxes.
        /// </summary>
        Boolean IE2KEditTextContextMenuMember.CanTrimMultiLine => this.Multiline == true;

        void IE2KEditTextContextMenuMember.TrimMultiLines() => this.E2XTrimMultiLines(this.Multiline, true);

        void IE2KEditTextContextMenuMember.Redo()
        {
            // not supported
        }

        /// <summary>
        /// TextBoxBase.Paste sends WM_PASTE to the control, so WndProc raises TextPasted for menu
        /// pastes as well.
        /// </summary>
        void IE2KEditTextContextMenuMember.Paste() => this.Paste();

        #endregion

        #region Delete-Region
        /// <summary>
        /// Removes the selection when there is one. In a multiline box with no selection, it
        /// removes the character after the caret and treats a CR LF pair as one unit. Example: with
        /// Text "a\r\nb" and the caret at 1, the length 4 is at least 3 and the substring is CR LF,
        /// so both characters go and the text becomes "ab". At the end of the text no selection is
        /// made, and assigning an empty SelectedText changes nothing.
        /// </summary>
        public void Delete()
        {
            if (this.Multiline == true && this.SelectionLength == 0)
            {
                // The length check keeps Substring in range, since two characters are read from
                // SelectionStart.
                if (this.Text.Length >= this.SelectionStart + 2 && this.Text.Substring(this.SelectionStart, 2) == '\r'.ToString() + '\n'.ToString())
                {
                    this.SelectionLength = 2;
                    this.SelectedText = "";
                    return;
                }
                if (this.Text.Length >= this.SelectionStart + 1)
                {
                    this.SelectionLength = 1;
                }
            }
            this.SelectedText = "";
        }

        #endregion

        #region PELMETRAValidateText-Region

        /// <summary>
        /// Convenience overload that returns an empty string when the text passes, and otherwise
        /// the listener's collected text. The optional checker can still accept characters whose
        /// class is not among yAllowedChars.
        /// </summary>
        public static String PELMETRAValidateText(String yText, PELMETRATextBoxAllowedChars yAllowedChars, PELMETRAAllowedCharEventHandler yDochErlaubtChecker = null)
        {
            var listener = new CheckErrorListener();

            if(PELMETRAValidateText(yText, yAllowedChars, listener, yDochErlaubtChecker) == true)
            {
                return "";
            }
            else
            {
                return listener.ToString();
            }
        }

        /// <summary>
        /// Checks characters left to right and looks at the listener's LastError after each one,
        /// returning false once it is set. Checking therefore ends at the first reported character,
        /// and a listener that already holds an error ends the loop after the first character.
        /// Empty text returns true without consulting the listener; yText must not be null.
        /// </summary>
        public static Boolean PELMETRAValidateText(String yText, PELMETRATextBoxAllowedChars yAllowedChars, CheckErrorListener yListener, PELMETRAAllowedCharEventHandler yDochErlaubtChecker = null)
        {
            for (Int32 i = 0; i < yText.Length; i++)
            {
                Char ch = yText[i];

                // Asks the optional checker about the current character with a null sender. Only
                // an explicit IsAllowedChar of true overrides the class check; without a checker
                // it answers false.
                Boolean IsDochErlaubt()
                {
                    if (yDochErlaubtChecker != null)
                    {
                        PELMETRAAllowedCharEventArgs tmpArgs = new(ch);
                        yDochErlaubtChecker(null, tmpArgs);
                        if(tmpArgs.IsAllowedChar == true)
                        {
                            return true;
                        }
                    }
                    return false;
                }

                // With None no class is checked at all, so every character passes.
                if (yAllowedChars != PELMETRATextBoxAllowedChars.None)
                {
                    // The class tests run in a fixed order and the first match decides.
                    // Char.IsSeparator covers the ordinary space, so a space is judged by the
                    // Separator flag before the WhiteSpace test is reached, which leaves
                    // WhiteSpace for characters such as tab and line breaks.
                    if (Char.IsPunctuation(ch))
                    {
                        if (yAllowedChars.HasFlag(PELMETRATextBoxAllowedChars.Punctuation) == false && IsDochErlaubt() == false)
                        {
                            // The index i is zero-based, so a bad first character is reported at
                            // position 0.
                            yListener.AddError("Position [{0}] nicht erlaubtes Zeichen '{1}'.", i, ch);
                        }
                    }
                    else if (Char.IsSeparator(ch))
                    {
                        if (yAllowedChars.HasFlag(PELMETRATextBoxAllowedChars.Separator) == false && IsDochErlaubt() == false)
                        {
                            yListener.AddError("Position [{0}] Lerzeichen nicht erlaubt.", i);
                        }
                    }
                    else if (Char.IsDigit(ch))
                    {
                        if (yAllowedChars.HasFlag(PELMETRATextBoxAllowedChars.Digit) == false && IsDochErlaubt() == false)
                        {
                            yListener.AddError("Position [{0}] Ziffern nicht erlaubt: '{1}'.", i, ch);
                        }
                    }
                    else if (Char.IsUpper(ch))
                    {
                        if (yAllowedChars.HasFlag(PELMETRATextBoxAllowedChars.Upper) == false && IsDochErlaubt() == false)
                        {
                            yListener.AddError("Position [{0}] Großbuchstaben nicht erlaubt: '{1}'.", i, ch);
                        }
                    }
                    else if (Char.IsLower(ch))
                    {
                        if (yAllowedChars.HasFlag(PELMETRATextBoxAllowedChars.Lower) == false && IsDochErlaubt() == false)
                        {
                            yListener.AddError("Position [{0}] Kleinbuchstaben nicht erlaubt: '{1}'.", i, ch);
                        }
                    }
                    else if (Char.IsWhiteSpace(ch) == true && IsDochErlaubt() == false)
                    {
                        if (yAllowedChars.HasFlag(PELMETRATextBoxAllowedChars.WhiteSpace) == false)
                        {
                            yListener.AddError("Position [{0}] Whitespace nicht erlaubt: '{1}'.", i, ch);
                        }
                    }
                    else if (Char.IsSymbol(ch) == true && IsDochErlaubt() == false)
                    {
                        if (yAllowedChars.HasFlag(PELMETRATextBoxAllowedChars.Symbol) == false)
                        {
                            yListener.AddError("Position [{0}] Symbole nicht erlaubt: '{1}'.", i, ch);
                        }
                    }
                    else
                    {
                        // Characters of no tested class, such as control characters other than
                        // white space or letters without case, are rejected unless the checker
                        // accepts them.
                        if(IsDochErlaubt() == false)
                        {
                            yListener.AddError("Position [{0}] Zeichen nicht erlaubt: '{1}'.", i, ch);
                        }
                    }
                }

                if (yListener.LastError != null)
                {
                    return false;
                }

            }  // for

            return true;
        }

        #endregion

        #region ctor-Methoden-Region

        /// <summary>
        /// Color.Empty means that no read-only color is applied. XShowReadOnlyColors and the
        /// ShouldSerialize methods compare against these defaults.
        /// </summary>
        protected Color GetDefaultReadOnlyForeColor() => Color.Empty;

        protected Color GetDefaultReadOnlyBackColor() => Color.Empty;

        /// <summary>
        /// A derived class can return false to suppress the prompt label entirely;
        /// ShowLabelPromptText then hides it.
        /// </summary>
        protected virtual Boolean OnCanShowPromptText() => true;

        /// <summary>
        /// An empty padding makes the prompt label auto-size at (1,1); any other value switches
        /// OnRecalcSizeLabelPromptText to a fixed-size layout.
        /// </summary>
        protected virtual Padding GetDefaultPromptTextPadding() => Padding.Empty;

        #endregion

        #region Properties-Region

        #region ActivateOnDoubleClick-Region
        /// <summary>
        /// Read by OnMouseDoubleClick and by the write-protection label's double-click handler,
        /// where it takes precedence over ProvideTextEditor.
        /// </summary>
        private Boolean _activateOnDoubleClick = false;

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(false)]
        [Category(nameof(PELMETRATextBox))]
        [Description("Wenn ReadOnly, Bearbeitbar machen mit Doppelclick?")]
        public Boolean ActivateOnDoubleClick
        {
            get => _activateOnDoubleClick;
            set => _activateOnDoubleClick = value;
        }

        #endregion

        #region TextChangedDelayIntervall-Region

        /// <summary>
        /// Value in milliseconds. Zero or below disables DelayedTextChanged, because both timer
        /// methods test for a value above zero. Changing it does not affect a running timer; the
        /// next StartTimerDelayedTextChange applies the new interval.
        /// </summary>
        private Int32 _textChangedDelay = 0;

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(0)]
        [Category(nameof(PELMETRATextBox))]
        [Description("Soll diese Textbox ein DelayedTextChangeEvent feuern? Zeit im ms, 0 bedeutet deaktiviert!")]
        public Int32 TextChangedDelayIntervall
        {
            get => _textChangedDelay;
            set => _textChangedDelay = value;
        }
        #endregion

        #region ToolTipText-Region

        private String _toolTipText = "";

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue("")]
        [Category(nameof(PELMETRATextBox))]
        [Editor(typeof(MultilineStringEditor), typeof(UITypeEditor))]
        public String ToolTipText
        {
            get => _toolTipText;
            // Only a real change calls OnToolTipTextChanged. The value also goes to a parent's
            // tooltip when the box attaches to the form-level menu.
            set
            {
                String tmp = _toolTipText; // State from before change
                _toolTipText = value;

                if (tmp != value) // Notification, when we changed
                {
                    this.OnToolTipTextChanged();
                }
            }
        }

        #endregion

        #region AttachToEditContextMenu-Region

        /// <summary>
        /// Read when the form-level menu owner decides whether this box should take its shared edit
        /// menu.
        /// </summary>
        private Boolean _attachToEditContextMenu = true;

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(true)]
        [Category(nameof(PELMETRATextBox))]
        [Description("Soll diese Textbox das EditContextMenu der FormEditBase triggern?")]
        public Boolean AttachToEditContextMenu
        {
            get => _attachToEditContextMenu;
            set => _attachToEditContextMenu = value;
        }

        #endregion

        #region SelectOnEnter-Region

        /// <summary>
        /// Selects all text on entry for single-line boxes, both in OnEnter and on the first click
        /// after focus. For multiline boxes with this off, OnGotFocus puts the caret at the end
        /// instead.
        /// </summary>
        private Boolean _selectOnEnter = false;

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(false)]
        [Category(nameof(PELMETRATextBox))]
        public Boolean SelectOnEnter
        {
            get => _selectOnEnter;
            set => _selectOnEnter = value;
        }


        #endregion

        #region Available-Region

        private Boolean _available = true;

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(true)]
        [Category(nameof(PELMETRATextBox))]
        [Description("setzt Enabled, aber widerspiegelt den Status DIESES Controls und nicht des Parents(Forms)")]
        public Boolean Available
        {
            get => _available;
            // Setting writes through to Enabled, but reading does not consult Enabled, so a later
            // direct Enabled change, such as one made through the menu interface, is not reflected
            // here.
            set
            {
                _available = value;
                this.Enabled = value;
            }
        }

        #endregion

        #region Bold-Region
        private Boolean _bold = false;

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(false)]
        [Category(nameof(PELMETRATextBox))]
        public Boolean Bold 
        { 
            get => _bold;
            set => _bold = value;
        }

        #endregion

        #region TransformEnterToTab-Region

        /// <summary>
        /// Used by OnKeyDown for single-line boxes without AcceptsReturn: an Enter with no modifier
        /// is turned into a Tab keystroke.
        /// </summary>
        private Boolean _transformEnterToTab = false;

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(false)]
        [Category(nameof(PELMETRATextBox))]
        public Boolean TransformEnterToTab
        {
            get => _transformEnterToTab;
            set => _transformEnterToTab = value;
        }

        #endregion

        #region PromptText-Region

        private String _promptText = "";

        [Category(nameof(PELMETRATextBox))]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue("")]
        public String PromptText
        {
            get => _promptText;
            // Updates the label text first and then its visibility. An empty value hides an
            // existing label without creating one.
            set
            {
                _promptText = value;
                this.SetPromptText();
                this.ShowLabelPromptText();
            }
        }

        #endregion

        #region RegExPattern-Region
        /// <summary>
        /// An empty pattern skips the regex check. For non-empty text the listener's text is still
        /// written to the error provider.
        /// </summary>
        private String _regExPattern = "";

        [Category(nameof(PELMETRATextBox))]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue("")]
        public String RegExPattern { get => _regExPattern; set => _regExPattern = value; }
        #endregion

        #region RegExAutoValidate-Region
        /// <summary>
        /// Chooses whether regex validation runs from OnTextChanged, from OnValidated, or, with
        /// None, only when PELMETRAValidateRegExPattern is called explicitly.
        /// </summary>
        private PELMETRARegExAutoValidate _regExAutoValidate = PELMETRARegExAutoValidate.None;

        [Category(nameof(PELMETRATextBox))]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(PELMETRARegExAutoValidate.None)]
        public PELMETRARegExAutoValidate RegExAutoValidate { get => _regExAutoValidate; set => _regExAutoValidate = value; }
        #endregion

        #region AllowedKeyPresses-Region
        /// <summary>
        /// Flag set read by OnKeyPress. None lets every key through; otherwise a typed character's
        /// class must be among the flags, and with Custom a rejected character is put to
        /// AllowedKeyPressing.
        /// </summary>
        private PELMETRATextBoxAllowedChars _allowedKeyPresses = PELMETRATextBoxAllowedChars.None;

        [Category(nameof(PELMETRATextBox))]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(PELMETRATextBoxAllowedChars.None)]
        [Editor(typeof(PELMETRAFlagEnumUIEditor), typeof(UITypeEditor))]
        [Description("hier kann man festlegen, welche KeyPresses erlaubt sein sollen")]
        public PELMETRATextBoxAllowedChars AllowedKeyPresses { get => _allowedKeyPresses; set => _allowedKeyPresses = value; }
        #endregion

        #region AllowedKeyPressesTransformUpperLower-Region
        /// <summary>
        /// Only takes effect when the opposite case is allowed; OnKeyPress then swaps the case
        /// instead of dropping the character.
        /// </summary>
        private Boolean _allowedKeyPressesTransformUpperLower = false;

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(false)]
        [Category(nameof(PELMETRATextBox))]
        [Description(" Wenn true, wird versucht, wenn nur UPPER oder nur LOWER bei den AllowedKeyChars ist, UPPER in lower oder lower in UPPER umzuwandeln.")]
        public Boolean AllowedKeyPressesTransformUpperLower
        {
            get => _allowedKeyPressesTransformUpperLower;
            set => _allowedKeyPressesTransformUpperLower = value;
        }
        #endregion

        #region UseWriteProtection-Region
        /// <summary>
        /// When on and the box is ReadOnly, a label filling the whole box shows the text instead,
        /// and ShowLabelPromptText keeps the prompt hidden.
        /// </summary>
        private Boolean _useWriteProtection = false;

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(false)]
        [Category(nameof(PELMETRATextBox))]
        [Description("Soll diese TextBox im Falle von ReadOnly ein Label drüberblenden?")]
        public Boolean UseWriteProtection
        {
            get => _useWriteProtection;
            set => _useWriteProtection = value;
        }
        #endregion

        #region QuickLabels-Region

        private PELMETRATextBoxQuickLabels _quickLabels = PELMETRATextBoxQuickLabels.None;

        [Category(nameof(PELMETRATextBox))]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(PELMETRATextBoxQuickLabels.None)]
        [Editor(typeof(PELMETRAFlagEnumUIEditor), typeof(UITypeEditor))]
        [Description("Hier kann man festlegen, ab am Ende der Textbox Delete und Copy Labels angezeigt werden")]
        public PELMETRATextBoxQuickLabels QuickLabels
        {
            get => _quickLabels;
            // At design time only the value is stored. At run time each assignment builds or
            // removes the labels through SetupQuickLabelsIsSpecified.
            set
            {
                _quickLabels = value;

                if (CALNETECRunMode.Active == true)
                {
                    this.SetupQuickLabelsIsSpecified();
                }
            }
        }

        #endregion

        #region UsePrivatePELMETRAContextMenuEditText-Region

        private Boolean _usePrivatePELMETRAContextMenuEditText = false;

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(false)]
        [Category(nameof(PELMETRATextBox))]
        [Description("Soll diese TextBox eine private Instanz vom TextEditMenu verwenden? Wird nur erzeugt, wenn this.ContextMenueStrip=null")]
        public virtual Boolean UsePrivatePELMETRAContextMenuEditText
        {
            get => _usePrivatePELMETRAContextMenuEditText;
            // Setting true builds a private menu only while ContextMenuStrip is null, and disposes
            // nothing. Setting false leaves an existing private menu in place.
            set
            {
                _usePrivatePELMETRAContextMenuEditText = value;

                if (_usePrivatePELMETRAContextMenuEditText == true && this.ContextMenuStrip == null)
                {
                    this.PELMETRAAddPrivateContextMenuEditText(false);
                }
            }
        }

        #endregion

        #region UseTextDragDropHandling-Region

        private Boolean _useTextDragDropHandling = false;

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(false)]
        [Category(nameof(PELMETRATextBox))]
        [Description("Soll diese TextBox das DragDrop Einfügen von Text ermöglichen?")]
        public Boolean UseTextDragDropHandling
        {
            get => _useTextDragDropHandling;
            // AllowDrop is set too, because WinForms raises the drag events only when it is true.
            set
            {
                _useTextDragDropHandling = value;
                this.AllowDrop = value;
            }
        }

        #endregion

        #region TrackMouseMoveEvent-Region

        private Boolean _trackMouseMoveEvent = false;

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(false)]
        [Category(nameof(PELMETRATextBox))]
        [Description("Soll diese TextBox das MouseMove-Event Tracken und ein Event exportieren? (PELMETRATextBoxMouseMoveEventHandle+Args)")]
        public Boolean TrackMouseMoveEvent
        {
            get => _trackMouseMoveEvent;
            set => _trackMouseMoveEvent = value;
        }


        #endregion

        #region ProvideTextEditor-Region
        /// <summary>
        /// ProvideTextEditor also controls Enter handling in OnKeyDown and the double-click
        /// fallback.
        /// </summary>
        private Boolean _provideTextEditor = false;

        [Browsable(true)]
        [Category(nameof(PELMETRATextBox))]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(false)]
        public Boolean ProvideTextEditor
        {
            get => _provideTextEditor;

            // Any assignment, even false, creates the open-editor label through LabelOpenEditorJIT
            // before setting its visibility.
            set
            {
                _provideTextEditor = value;
                this.LabelOpenEditorJIT.Visible = value;
            }
        }
        #endregion

        #region LabelOpenToolTipHeader-Region
        /// <summary>
        /// Read only when the open-editor label is first created; changing it later does not update
        /// that label's tooltip.
        /// </summary>
        private String _labelOpenToolTipHeader = "Text bearbeiten";

        [Browsable(true)]
        [Category(nameof(PELMETRATextBox))]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Editor(typeof(MultilineStringEditor), typeof(UITypeEditor))]
        [DefaultValue("Text bearbeiten")]
        public String LabelOpenToolTipHeader { get => _labelOpenToolTipHeader; set => _labelOpenToolTipHeader = value; }
        #endregion

        #region LabelOpenToolTipText-Region
        /// <summary>
        /// Like the header, read only when the open-editor label is created.
        /// </summary>
        private String _labelOpenToolTipText = "\r\nBearbeiten Sie hier den mehrzeiligen Text.";

        [Browsable(true)]
        [Category(nameof(PELMETRATextBox))]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Editor(typeof(MultilineStringEditor), typeof(UITypeEditor))]
        [DefaultValue("\r\nBearbeiten Sie hier den mehrzeiligen Text.")]
        public String LabelOpenToolTipText { get => _labelOpenToolTipText; set => _labelOpenToolTipText = value; }
        #endregion

        #region ReadOnlyXXXXXXColor-Region
        /// <summary>
        /// Entered while XShowReadOnlyColors applies colors. OnForeColorChanged and
        /// OnBackColorChanged record a new edit color only while this lock reports Enabled.
        /// </summary>
        private StatusStack _readOnlyColorLock = new();

        private Color _readOnlyForeColor = Color.Empty;
        /// <summary>
        /// Edit fore color restored when ReadOnly is left; the constructor seeds it from a default
        /// TextBox.
        /// </summary>
        private Color _lastEditForeColor = Color.Empty;

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category(nameof(PELMETRATextBox))]
        public Color ReadOnlyForeColor
        {
            get => _readOnlyForeColor;
            set
            {
                _readOnlyForeColor = value;
                this.XShowReadOnlyColors();
            }
        }

        /// <summary>
        /// ShouldSerialize and Reset pairs are found by the designer by name, so the color is
        /// written to designer code only when it differs from Color.Empty, and Reset returns it to
        /// Empty.
        /// </summary>
        private Boolean ShouldSerializeReadOnlyForeColor() => this.ReadOnlyForeColor != this.GetDefaultReadOnlyForeColor();

        private void ResetReadOnlyForeColor() => this.ReadOnlyForeColor = this.GetDefaultReadOnlyForeColor();

        //#################################################################################

        private Color _readOnlyBackColor = Color.Empty;
        private Color _lastEditBackColor = Color.Empty;

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category(nameof(PELMETRATextBox))]
        public Color ReadOnlyBackColor
        {
            get => _readOnlyBackColor;
            set
            {
                _readOnlyBackColor = value;
                this.XShowReadOnlyColors();
            }
        }

        private Boolean ShouldSerializeReadOnlyBackColor() => this.ReadOnlyBackColor != this.GetDefaultReadOnlyBackColor();

        private void ResetReadOnlyBackColor() => this.ReadOnlyBackColor = this.GetDefaultReadOnlyBackColor();

        /// <summary>
        /// Applies the read-only colors when ReadOnly is set and restores the remembered edit
        /// colors when it is not. Each color is handled only when its read-only color is set; with
        /// Color.Empty the box's own color is left alone. If no edit color has been remembered yet,
        /// the current one is recorded instead of restored. Example: ReadOnlyBackColor LightGray
        /// with ReadOnly true sets BackColor to LightGray; ReadOnly false sets it back to
        /// _lastEditBackColor.
        /// </summary>
        private void XShowReadOnlyColors()   
        {
            using (_readOnlyColorLock.PushPopSection())
            {
                if (_readOnlyForeColor != Color.Empty)
                {
                    if (this.ReadOnly == false)
                    {
                        if (_lastEditForeColor == Color.Empty)
                        {
                            _lastEditForeColor = this.ForeColor;
                        }
                        else
                        {
                            this.ForeColor = _lastEditForeColor;
                        }
                    }
                    else
                    {
                        this.ForeColor = _readOnlyForeColor;
                    }
                }

                if (_readOnlyBackColor != Color.Empty)
                {
                    if (this.ReadOnly == false)
                    {
                        if (_lastEditBackColor == Color.Empty)
                        {
                            _lastEditBackColor = this.BackColor;
                        }
                        else
                        {
                            this.BackColor = _lastEditBackColor;
                        }
                    }
                    else
                    {
                        this.BackColor = _readOnlyBackColor;
                    }
                }

            } // using
        }

        /// <summary>
        /// Keeps _lastEditForeColor in step with colors set from outside while the box is editable,
        /// so the next restore brings back that color rather than the constructor default.
        /// </summary>
        protected override void OnForeColorChanged(EventArgs e)
        {
            if (_readOnlyColorLock.Enabled == true && _readOnlyForeColor != Color.Empty && this.ReadOnly == false)
            {
                _lastEditForeColor = this.ForeColor;
            }
            base.OnForeColorChanged(e);
        }

        /// <summary>
        /// Same bookkeeping for the back color. At run time the prompt label also copies the new
        /// back color so it matches the box.
        /// </summary>
        protected override void OnBackColorChanged(EventArgs e)
        {
            if (_readOnlyColorLock.Enabled == true && _readOnlyBackColor != Color.Empty && this.ReadOnly == false)
            {
                _lastEditBackColor = this.BackColor;
            }

            if(CALNETECRunMode.Active == true && lblPromptText != null)
            {
                lblPromptText.BackColor = this.BackColor;
            }
            
            base.OnBackColorChanged(e);
        }

        #endregion

        #region LabelWriteProtectedJIT-Region

        private PELMETRALabel lblWriteProtected = null;

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        private PELMETRALabel LabelWriteProtectedJIT
        {
            get
            {
                if (lblWriteProtected == null)
                {
                    lblWriteProtected = new()
                    {
                        UseMnemonic = false,
                        NormalColor = new PELMETRAColorPair(this.WriteProtectedForeColor, this.WriteProtectedBackColor),
                        Name = "lbl_" + this.Name,
                        Dock = DockStyle.Fill,
                    };

                    if (this.Multiline == true)
                    {
                        lblWriteProtected.Padding = new Padding(1, 1, 0, 0);
                        lblWriteProtected.TextAlign = ContentAlignment.TopLeft;
                    }
                    else
                    {
                        switch (this.TextAlign)
                        {
                            case HorizontalAlignment.Left:
                                {
                                    lblWriteProtected.TextAlign = ContentAlignment.MiddleLeft;
                                    break;
                                }
                            case HorizontalAlignment.Right:
                                {
                                    lblWriteProtected.TextAlign = ContentAlignment.MiddleRight;
                                    break;
                                }
                            case HorizontalAlignment.Center:
                                {
                                    lblWriteProtected.TextAlign = ContentAlignment.MiddleCenter;
                                    break;
                                }
                        }
                    }

                    lblWriteProtected.Cursor = Cursors.Arrow;
                    lblWriteProtected.UseContextMenuCopyText = true;

                    lblWriteProtected.DoubleClick += lblWriteProtected_DoubleClick;

                    // Adding the label to this control's own Controls makes it move and dispose
                    // with the box.
                    this.Controls.Add(lblWriteProtected);

                    lblWriteProtected.BringToFront();
                }
                return lblWriteProtected;
            }
        }

        /// <summary>
        /// Shows the label only when UseWriteProtection and ReadOnly are both true; otherwise an
        /// existing label is hidden and sent behind, and no label is created. The label's colors
        /// and text are refreshed each time it is shown.
        /// </summary>
        private void XShowLabelWriteProtection()
        {
            if (this._useWriteProtection == true)
            {
                if (this.ReadOnly == true)
                {
                    this.LabelWriteProtectedJIT.NormalColor = new PELMETRAColorPair(this.WriteProtectedForeColor, this.WriteProtectedBackColor);

                    // A single-line box holding a line break shows only its first line, with the
                    // ellipsis flag passed as true; example: "abc\ndef" in a single-line box shows
                    // the first line only.
                    if(this.IsMultilineText() == true && this.Multiline == false)
                    {
                        this.LabelWriteProtectedJIT.Text = this.GetFirstLine(true);
                    }
                    else
                    {
                        this.LabelWriteProtectedJIT.Text = this.Text;
                    }

                    this.LabelWriteProtectedJIT.Visible = true;
                    this.LabelWriteProtectedJIT.BringToFront();

                    // The open-editor label is raised above the write-protection label afterwards,
                    // so it stays on top.
                    if(lblOpenTextEditor!= null)
                    {
                        lblOpenTextEditor.BringToFront();
                    }
                }
                else
                {
                    // wenn false und currenFlagState=true dann nur verstecken
                    if (lblWriteProtected != null)
                    {
                        this.LabelWriteProtectedJIT.Visible = false;
                        this.LabelWriteProtectedJIT.SendToBack();
                    }
                }
            }
            else
            {
                // nur verstecken, sofern es schon mal an war
                if (lblWriteProtected != null)
                {
                    this.LabelWriteProtectedJIT.Visible = false;
                    this.LabelWriteProtectedJIT.SendToBack();
                }
            }
        }

        #endregion

        #region WriteProtectedForeColor-@-Region
        /// <summary>
        /// Copied into the write-protection label each time it is shown; hidden from the designer
        /// and not serialized.
        /// </summary>
        private Color _writeProtectedForeColor = Color.DimGray;

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color WriteProtectedForeColor
        {
            get => _writeProtectedForeColor;
            set => _writeProtectedForeColor = value;
        }
        #endregion

        #region WriteProtectedBackColor-@-Region
        /// <summary>
        /// Like WriteProtectedForeColor, this is applied on each show of the label.
        /// </summary>
        private Color _writeProtectedBackColor = Color.White;

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color WriteProtectedBackColor
        {
            get => _writeProtectedBackColor;
            set => _writeProtectedBackColor = value;
        }
        #endregion

        #region LabelOpenEditorJIT-Region

        private PELMETRALabel lblOpenTextEditor = null;

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        private PELMETRALabel LabelOpenEditorJIT
        {
            get
            {
                if (lblOpenTextEditor == null)
                {
                    lblOpenTextEditor = new()
                    {
                        BackColor = Color.Transparent,
                        Cursor = Cursors.Hand,
                        Dock = DockStyle.Right,
                        EnableMouseHighLighting = true,
                        ImageKeyName = "DOCUMENT.DraftText",
                        Location = new Point(78, 0),
                        Name = "lblOpen",
                        MaximumSize = new Size(18, 16),
                        TabIndex = 0,
                    };

                    this.ToolTipLabelsJIT.SetToolTipHeaderAndText(lblOpenTextEditor,
                        this.LabelOpenToolTipHeader,
                        this.LabelOpenToolTipText);

                    lblOpenTextEditor.Click += lblOpenTextEditor_Click;

                    this.Controls.Add(lblOpenTextEditor);

                    // If the write-protection label already exists, this one is brought above it;
                    // XShowLabelWriteProtection restores that order whenever it shows the
                    // write-protection label.
                    if(lblWriteProtected != null)
                    {
                        this.lblOpenTextEditor.BringToFront();
                    }

                }

                return lblOpenTextEditor;
            }
        }
        /// <summary>
        /// Focus moves to the box first, so the editor opens with this box as the focused control.
        /// </summary>
        private void lblOpenTextEditor_Click(Object sender, EventArgs e)
        {
            this.Focus();
            PELMETRAShowDialogTextEditor();
        }

        /// <summary>
        /// Defers opening through the multipurpose timer, by default 50 ms. The dialog opens on the
        /// timer tick, after the current key handling has returned; a new timer command before the
        /// tick replaces this one.
        /// </summary>
        public void PELMETRAShowDialogTextEditorDelayed(Int32 yDelayMS=50) => this.PELMETRAStartMultiPurposeTimer(E2KMULTIPURPOSETIMER_CMD_SHOWDIALOGTEXTEDITOR, yDelayMS);

        /// <summary>
        /// Custom handlers run first; the built-in OnPELMETRAShowDialogTextEditor runs only if none
        /// of them set Handled.
        /// </summary>
        public void PELMETRAShowDialogTextEditor()
        {
            HandledEventArgs args = new();
            this.RaiseShowDialogCustomTextEditor(this, args);

            if(args.Handled == false )
            {
                this.OnPELMETRAShowDialogTextEditor();
            }

        }

        /// <summary>
        /// Does nothing here; an override supplies the editor. The menu, the double-click, the
        /// Enter key and the open-editor label all end up here.
        /// </summary>
        protected virtual void OnPELMETRAShowDialogTextEditor()
        {
        }



        #endregion

        #region PromptTextPadding-Region

        private Padding _promptTextPadding = Padding.Empty;

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Padding PromptTextPadding
        {
            get => _promptTextPadding;

            // At run time each change re-lays out an existing prompt label; the constructor seeds
            // the value from GetDefaultPromptTextPadding.
            set
            {
                _promptTextPadding = value;
                if(CALNETECRunMode.Active == true)
                {
                    this.OnRecalcSizeLabelPromptText();
                }
            }
        }




        #endregion

        #region ToolTipLabelsJIT-Region
        private PELMETRAToolTip toolTipLabels = null;

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRAToolTip ToolTipLabelsJIT
        {
            // Created in _components on first use, so it is disposed together with the container;
            // it carries the quick-label and open-editor tooltips.
            get
            {
                if (toolTipLabels == null)
                {
                    toolTipLabels = new(_components);
                }
                return toolTipLabels;
            }
        }
        #endregion

        #region ManuallyChanged-Region
        private Boolean _manuallyChanged = false;

        /// <summary>
        /// Testet, ob Textbox per Tastatur oder Copy/Paste/Etc. geändert 
        /// wurde. (Das Trigger-Event ist TextChangedManually)
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Boolean ManuallyChanged { get => _manuallyChanged; set => this._manuallyChanged = value; }
        #endregion

        #region TextChangeOccurred-Region
        private Boolean _textChangeOccurred = false;

        /// <summary>
        /// Gebe an, dass generell ein TextChanged gewesen ist ohne die notwendigkeit das Event abzufragen.
        /// 
        /// User fragt flag ab
        /// User reset flag
        /// 
        /// Trigger ist: OnEnter setzt Flag zurück
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Boolean TextChangeOccurred { get => _textChangeOccurred; }
        #endregion

        #region IsTextEmpty-Region

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual Boolean IsTextEmpty => this.TextTrimmed == "";
        #endregion

        #region TextTrimmed-Region

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual String TextTrimmed => this.Text.Trim();

        #endregion

        #region TextANSI-Region

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual String TextANSI => StringHelpers.GetANSIText(this.Text.Trim());

        #endregion

        #region PELMETRAContextMenuEditText-Region

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRAContextMenuEditText PELMETRAContextMenuEditText => this.ContextMenuStrip as PELMETRAContextMenuEditText;

        #endregion

        #region SelectionLength-Region

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Int32 SelectionLength
        {
            get => base.SelectionLength;

            // Compares before assigning, so the selection callback learns whether the length
            // actually changed; the callback runs even when it did not.
            set
            {
                Boolean selChanged = (base.SelectionLength != value);

                base.SelectionLength = value;

                this.OnSelectionChanged(new PELMETRABoolSelectedEventArgs(selChanged));
            }
        }

        /// <summary>
        /// Only writes a debug log entry here; overrides can react to selection changes.
        /// </summary>
        protected virtual void OnSelectionChanged(PELMETRABoolSelectedEventArgs e)
        {
            E2KGUIManager.DebugLog.AddIfActive("E2TextBoxes", $"{nameof(PELMETRATextBox)}.{nameof(OnSelectionChanged)}: {{0}}  [{{1}},{{2}}] {nameof(this.Focused)}:{{3}} Changed:{{4}}",
               this.Name, this.SelectionStart, SelectionLength, this.Focused, e.Selected);
        }

        #endregion

        #region DefaultText-Region

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public String DefaultText { get => _defaultText; set => _defaultText = value; }
        private String _defaultText = "";

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Boolean TextIsDefault => this.TextTrimmed == this.DefaultText;

        /// <summary>
        /// Assigning Text goes through OnTextChanged as usual, which may set ManuallyChanged when
        /// the box is focused; the flag is then overwritten with the caller's value.
        /// </summary>
        public void ResetTextToDefault(Boolean yManuallyChanged = false)
        {
            this.Text = this.DefaultText;
            this.ManuallyChanged = yManuallyChanged;
        }
        #endregion

        #region PELMETRAValidateRegExPattern-Region

        /// <summary>
        /// Validates with a fresh listener; the outcome reaches the user only through the error
        /// provider, if one is found.
        /// </summary>
        public void PELMETRAValidateRegExPattern()
        {
            var listener = new CheckErrorListener();
            this.OnPELMETRAValidateRegExPattern(listener);
        }
        public void PELMETRAValidateRegExPattern(CheckErrorListener yListener)
        {
            this.OnPELMETRAValidateRegExPattern(yListener);
        }

        /// <summary>
        /// Empty text clears any error. Otherwise a non-empty pattern is checked with Singleline,
        /// so '.' also matches line breaks, and the listener's text becomes the error text. A
        /// passed-in listener that already holds errors shows them too.
        /// </summary>
        protected virtual void OnPELMETRAValidateRegExPattern(CheckErrorListener yListener)
        {
            if (this.Text != "")
            {
                if (_regExPattern != "")
                {
                    PELMETRAStringHelpers.CheckRegExPattern(this.Text, _regExPattern, System.Text.RegularExpressions.RegexOptions.Singleline, yListener, "");
                }

                if (ErrorProvider != null)
                {
                    this.ErrorProvider.PELMETRASetErrorText(this, yListener.ToString());
                }
            }
            else
            {
                if (ErrorProvider != null)
                {
                    this.ErrorProvider.PELMETRASetErrorText(this, "");
                }
            }
        }

        private IE2KErrorProvider _errorProvider = null;
        private Boolean _errorProviderSearched = false;

        /// <summary>
        /// Searches the parent chain once and caches the result, a null result included, through
        /// _errorProviderSearched; a provider added to the parent chain later is not picked up, and
        /// Dispose drops the cached one.
        /// </summary>
        private IE2KErrorProvider ErrorProvider
        {
            get
            {
                if (_errorProvider == null && _errorProviderSearched == false)
                {
                    _errorProvider = FindErrorProvider(this);
                    _errorProviderSearched = true;
                }

                return _errorProvider;
            }
        }

        /// <summary>
        /// Recursive walk that starts with this control itself and returns the first control
        /// implementing IE2KErrorProvider, or null once the top of the chain is passed.
        /// </summary>
        private IE2KErrorProvider FindErrorProvider(Control yControl)
        {
            if (yControl is IE2KErrorProvider)
            {
                return yControl as IE2KErrorProvider;
            }
            else if (yControl.Parent != null)
            {
                return this.FindErrorProvider(yControl.Parent);
            }
            return null;
        }

        #endregion

        #region PELMETRAClearValue-Region

        public void PELMETRAClearValue() => this.OnPELMETRAClearValue();

        /// <summary>
        /// By default the text is cleared through ClearTextProgrammatically, so the clear is not
        /// treated as a user edit.
        /// </summary>
        protected virtual void OnPELMETRAClearValue() => this.ClearTextProgrammatically();


        #endregion

        #endregion

        #region Other-Region

        #region PromptText-Region

        /// <summary>
        /// Protected so derived classes can reach the prompt label; it stays null until a prompt is
        /// first set.
        /// </summary>
        protected Label lblPromptText = null;

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Label LabelPromptTextJIT
        {
            // Creates the label on first access, adds it to this box and lays it out. Its Click
            // handler moves focus to the box, because the label covers the start of the text area.
            get
            {
                if (lblPromptText == null)
                {
                    lblPromptText = new()
                    {
                        ForeColor = SystemColors.Control,
                        Name = "lblPromptText",
                        TabIndex = 0,
                    };

                    lblPromptText.Click += this.lblPromptText_Click;

                    this.Controls.Add(lblPromptText);
                    this.OnRecalcSizeLabelPromptText();

                }

                return lblPromptText;
            }
        }

        #endregion

        #region OnSizeChanged-Region

        protected override void OnSizeChanged(EventArgs e)
        {
            // base runs first, so Width and Height are current before the prompt label is sized.
            base.OnSizeChanged(e);
            this.OnRecalcSizeLabelPromptText();
        }

        /// <summary>
        /// With no padding the label auto-sizes at (1,1). Otherwise it is placed at the padding's
        /// left and top and sized to the box minus 4 pixels and the padding. Example: box 200 by 24
        /// with padding (5,3,5,3) gives location (5,3) and size 200-4-10=186 by 24-4-6=14.
        /// </summary>
        protected virtual void OnRecalcSizeLabelPromptText()
        {
            if (lblPromptText != null)
            {
                if (this.PromptTextPadding == Padding.Empty)
                {
                    lblPromptText.AutoSize = true;
                    lblPromptText.Location = new Point(0 + 1, 0 + 1);
                }
                else
                {
                    lblPromptText.AutoSize = false;
                    lblPromptText.Location = new Point(this.PromptTextPadding.Left, this.PromptTextPadding.Top);
                    lblPromptText.Size = new Size(this.Width - 4 - this.PromptTextPadding.Horizontal, this.Height - 4 - this.PromptTextPadding.Vertical);
                }
            }
        }

        #endregion

        #region Dispose-Region

        protected override void Dispose(bool disposing)
        {
            // The private menu is unhooked first, while ContextMenuStrip can still be reached.
            this.UnlinkFromPrivatePELMETRAContextTextMenuEdit();

            if (disposing && _components != null)
            {
                // _components holds the tooltip, the private menu and the focus and multipurpose
                // timers created with it.
                _components.Dispose();
            }

            _errorProvider = null;

            // The child labels are disposed in one try block: an exception is logged, the
            // remaining labels after it are skipped, and base.Dispose still runs last.
            try // Resource-Freigabe fail-save
            {
                if (lblPromptText != null)
                {
                    lblPromptText.Dispose();
                    lblPromptText = null;
                }

                if (lblWriteProtected != null)
                {
                    lblWriteProtected.Dispose();
                    lblWriteProtected = null;
                }

                if (lblOpenTextEditor != null)
                {
                    lblOpenTextEditor.Dispose();
                    lblOpenTextEditor = null;
                }

                if (lblDelete != null)
                {
                    lblDelete.Dispose();
                    lblDelete = null;
                }

                if (lblCopy != null)
                {
                    lblCopy.Dispose();
                    lblCopy = null;
                }
            }
            catch (Exception ex)
            {
                DebugLogE.WriteLine(new ExceptionInfo(ex));
            }

            // Dispose der BaseClass zuletzt!	 
            base.Dispose(disposing);
        }

        #endregion

        #region Notification-Region
        /// <summary>
        /// SuppressNotification returns without raising anything. ForcedNotification raises base
        /// TextChanged even inside a _uiEvents section. ControlTextChange and TimerTextChange raise
        /// only while _uiEvents is enabled, and any other type is dropped. It calls
        /// base.OnTextChanged directly, bypassing this class's override, so the prompt, the flags
        /// and the delay timer are not updated.
        /// </summary>
        protected virtual void OnPELMETRADataChangedNotification(PELMETRANotificationEventType yEventType)
        {
            if (yEventType== PELMETRANotificationEventType.SuppressNotification)
			{
                return;
			}
            else if (yEventType== PELMETRANotificationEventType.ForcedNotification)
            {
                base.OnTextChanged(EventArgs.Empty);
            }
            else if (_uiEvents.Enabled == false
              || yEventType != PELMETRANotificationEventType.ControlTextChange && yEventType != PELMETRANotificationEventType.TimerTextChange)
            {
                return;
            }
			else
			{
                base.OnTextChanged(EventArgs.Empty);
            }
        }

        #endregion

        #region IsMultilineText/GetFirstLine-Region
        /// <summary>
        /// Checks for LF only, so both CR LF and a bare LF count as multiline text.
        /// </summary>
        public Boolean IsMultilineText() => this.Text != "" && this.Text.Contains("\n");

        public String GetFirstLine(Boolean yEllipsis = false) => this.Text.E2XFirstLine(yEllipsis);

        #endregion

        #region Prompt/ReadOnly-Region

        /// <summary>
        /// Raw-text test used by the prompt and quick labels; spaces count as content here, unlike
        /// IsTextEmpty.
        /// </summary>
        protected virtual Boolean IsEmpty() => Text == "";

        /// <summary>
        /// Re-invokes itself on the UI thread when needed. A non-empty prompt creates the label and
        /// sets its text and color but leaves visibility to ShowLabelPromptText.
        /// </summary>
        private void SetPromptText()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(SetPromptText));
                return;
            }

            if (_promptText != "")
            {
                this.LabelPromptTextJIT.Text = this.PromptText;
                this.LabelPromptTextJIT.ForeColor = _textboxPromptColor;
            }
            else
            {
                if (lblPromptText != null)
                {
                    lblPromptText.Visible = false;
                }
            }
        }

        /// <summary>
        /// Re-invokes itself on the UI thread when needed. The label shows only while the box is
        /// unfocused, enabled and empty, and not covered by the write-protection label. Example:
        /// enabled, unfocused and empty, ReadOnly true but UseWriteProtection false, so the label
        /// is visible. Its colors are refreshed on every call.
        /// </summary>
        private void ShowLabelPromptText()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(ShowLabelPromptText));
                return;
            }

            if (_promptText != "" && this.OnCanShowPromptText() == true)
            {
                this.LabelPromptTextJIT.BackColor = this.BackColor;
                this.LabelPromptTextJIT.ForeColor = _textboxPromptColor;
                this.LabelPromptTextJIT.Visible = (this.Focused == false && this.Enabled == true && this.PromptText != "" && this.IsEmpty() == true && (this.ReadOnly == false || this.UseWriteProtection == false));
            }
            else
            {
                if (lblPromptText != null)
                {
                    lblPromptText.Visible = false;
                }
            }
        }

        #endregion

        #region ContextMenuStrip-Region

        /// <summary>
        /// Static switch shared by every instance: private menus created afterwards get a Honeydew
        /// background.
        /// </summary>
        public static Boolean UseTestMode;

        /// <summary>
        /// Factory for the private menu, which is built in _components. Overrides may return any
        /// PELMETRAContextMenuStrip, but only a PELMETRAContextMenuEditText is wired up by
        /// PELMETRAAddPrivateContextMenuEditText.
        /// </summary>
        protected internal virtual PELMETRAContextMenuStrip OnPELMETRACreatePrivatePELMETRAContextMenu(IContainer yContainer)
        {
            PELMETRAContextMenuEditText cms = new (_components);

            if (UseTestMode)
            {
                cms.BackColor = Color.Honeydew;
            }

            return cms;
        }

        /// <summary>
        /// When asked, an existing menu is unlinked and disposed first. The new menu is marked
        /// private and linked only if it is a PELMETRAContextMenuEditText.
        /// </summary>
        public void PELMETRAAddPrivateContextMenuEditText(Boolean yDisposeCurrentAssigned)
        {
            if (yDisposeCurrentAssigned == true && this.ContextMenuStrip != null)
            {
                E2KGUIManager.DebugLog.AddIfActive("E2TextBoxes", $"{nameof(PELMETRATextBox)}.{nameof(PELMETRAAddPrivateContextMenuEditText)}: {{0}} DisposeContextMenuStrip",
                    this.Name);
                // Unlinking before Dispose removes this box's handlers from the old menu; it only
                // acts if the old menu was marked private.
                this.UnlinkFromPrivatePELMETRAContextTextMenuEdit();
                this.ContextMenuStrip.Dispose();
                this.ContextMenuStrip = null;

            }

            // Assigning ContextMenuStrip raises OnContextMenuStripChanged, which only logs.
            this.ContextMenuStrip = OnPELMETRACreatePrivatePELMETRAContextMenu(_components);

            if (this.PELMETRAContextMenuEditText != null)
            {
                _isPrivatePELMETRAContextTextMenuEdit = true;

                this.PELMETRAContextMenuEditText.PELMETRASetContextMenuStripAndTrapEvents(this, true);
            }

            // Linking runs after the private flag is set; for a strip of another type, Link finds
            // no PELMETRAContextMenuEditText and does nothing.
            this.LinkToPrivatePELMETRAContextTextMenuEdit();
        }

        #endregion

        #region Menuhandling-Region

        /// <summary>
        /// True once this box created its own edit menu. Unlink only detaches while it is set, and
        /// the TEXT_OPEN handler skips opening the editor while it is set.
        /// </summary>
        private Boolean _isPrivatePELMETRAContextTextMenuEdit = false;

        /// <summary>
        /// falls private Instanz angelegt wird, müssen die Events weitergereicht werden
        /// </summary>
        private void LinkToPrivatePELMETRAContextTextMenuEdit()
        {
            // The handlers are attached on each call, so linking the same menu twice would attach
            // them twice.
            if (this.PELMETRAContextMenuEditText != null)
            {
                this.PELMETRAContextMenuEditText.PELMETRABeforePopup += this.PELMETRAContextMenuEditText_PELMETRABeforePopup;
                this.PELMETRAContextMenuEditText.PELMETRAMenuItemClicked += this.PELMETRAContextMenuEditText_PELMETRAMenuItemClicked;
            }
        }

        private void UnlinkFromPrivatePELMETRAContextTextMenuEdit()
        {
            if (this.PELMETRAContextMenuEditText != null && _isPrivatePELMETRAContextTextMenuEdit == true)
            {
                this.PELMETRAContextMenuEditText.PELMETRABeforePopup -= this.PELMETRAContextMenuEditText_PELMETRABeforePopup;
                this.PELMETRAContextMenuEditText.PELMETRAMenuItemClicked -= this.PELMETRAContextMenuEditText_PELMETRAMenuItemClicked;
            }
        }

        /// <summary>
        /// TEXT_OPEN opens the editor here only when the menu is not private; other item names are
        /// left to overrides.
        /// </summary>
        protected virtual void OnPELMETRAContextMenuItemClicked(PELMETRAContextMenuItemClickedEventArgs e)
        {
            if (e.ClickedItem.Name == "TEXT_OPEN")
            {
                if(_isPrivatePELMETRAContextTextMenuEdit == false)
                {
                    this.PELMETRAShowDialogTextEditor();
                }
            }
        }

        /// <summary>
        /// Empty hook called before the private menu pops up; overrides can adjust items there.
        /// </summary>
        protected virtual void OnPELMETRAContextMenuBeforePopup(PELMETRAContextMenuBeforePopupEventArgs e)
        {
        }
        

        protected override void OnContextMenuStripChanged(EventArgs e)
        {
            base.OnContextMenuStripChanged(e);
            E2KGUIManager.DebugLog.AddIfActive("E2TextBoxes", $"{nameof(PELMETRATextBox)}.{nameof(OnContextMenuStripChanged)}: {{0}}", this.Name);

        }

        private void PELMETRAContextMenuEditText_PELMETRAMenuItemClicked(object sender, PELMETRAContextMenuItemClickedEventArgs e)
        {
            this.OnPELMETRAContextMenuItemClicked(e);
        }
        private void PELMETRAContextMenuEditText_PELMETRABeforePopup(object sender, PELMETRAContextMenuBeforePopupEventArgs e)
        {
            this.OnPELMETRAContextMenuBeforePopup(e);
        }
        #endregion

        #region PELMETRATextBox-Methoden-Region

        /// <summary>
        /// OnTextChanged and OnPELMETRADataChangedNotification read its Enabled flag; changes made
        /// while it is false skip base TextChanged and the manual-change handling. The programmatic
        /// methods below make their changes inside a PushPopSection of it.
        /// </summary>
        protected StatusStack _uiEvents = new();

        /// <summary>
        /// Unlike the two setters below, this does not reset ManuallyChanged itself;
        /// TextSetProgrammatically is raised while the section is still open.
        /// </summary>
        public void ClearTextProgrammatically()
        {
            using (_uiEvents.PushPopSection())
            {
                this.Clear();
                this.RaiseTextSetProgrammatically(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Assigning Text does not enforce MaxLength, so ClipToMaxLength trims afterwards. Example:
        /// MaxLength 5 with "abcdefg" ends as "abcde". ManuallyChanged is cleared before
        /// TextSetProgrammatically is raised.
        /// </summary>
        public void SetTextProgrammatically(String yText)
        {
            using (_uiEvents.PushPopSection())
            {
                this.Text = yText;
                this.ClipToMaxLength();
                _manuallyChanged = false;
                this.RaiseTextSetProgrammatically(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Same sequence as SetTextProgrammatically, but the text is appended at the end.
        /// </summary>
        public void AppendTextProgrammatically(String yText)
        {
            using (_uiEvents.PushPopSection())
            {
                this.AppendText(yText);
                this.ClipToMaxLength();
                _manuallyChanged = false;
                this.RaiseTextSetProgrammatically(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Runs in its own section, nested inside the callers' sections. Trimming, when asked for,
        /// happens before the length check, and a MaxLength of zero or below skips clipping.
        /// Example: MaxLength 3, text " abcd" and trim gives "abcd" and then "abc".
        /// </summary>
        public void ClipToMaxLength(Boolean yTrimText=false)
        {
            using (_uiEvents.PushPopSection())
            {
                if (yTrimText)
                {
                    this.Text = this.Text.Trim();
                }

                if (this.MaxLength > 0 && this.TextLength > this.MaxLength)
                {
                    this.Text = StringHelpers.Left(this.Text, this.MaxLength);
                }
            }
        }

        /// <summary>
        /// Paste(string) replaces the current selection, so a dropped text lands at the caret set
        /// during DragOver. TextChanged is raised afterwards only when asked, by calling
        /// OnTextChanged outside the section, where a focused box counts the change as manual.
        /// </summary>
        public void PasteText(String yText, Boolean yTrimResultingText, Boolean yRaiseTextChangedEvent, Boolean yFocusTextBox)
        {
            using (_uiEvents.PushPopSection())
            {
                this.Paste(yText);
                this.ClipToMaxLength();
            }

            if (yRaiseTextChangedEvent == true)
            {
                this.OnTextChanged(EventArgs.Empty);
            }

            if (yFocusTextBox == true)
            {
                this.Focus();
            }
        }

        #endregion

        #region OnTextChanged-/OnDelayedTextChanged-Region

        /// <summary>
        /// Created without a container on the first delayed change; its Tick handler raises
        /// DelayedTextChanged.
        /// </summary>
        private Timer _timerDelayedTextChange = null;

        /// <summary>
        /// Every change first updates the prompt, marks TextChangeOccurred and stops a pending
        /// delay timer. With events enabled it raises TextChanged; a focused change counts as
        /// manual, raises TextChangedManually and restarts the delay, while an unfocused one clears
        /// ManuallyChanged. Inside a _uiEvents section both flags are cleared instead. The
        /// write-protection text and the quick-label state are refreshed in every case.
        /// </summary>
        protected override void OnTextChanged(EventArgs e)
        {
            this.ShowLabelPromptText();

            _textChangeOccurred = true;
            this.StopTimerDelayedTextChange();

            if (_uiEvents.Enabled == true)
            {
                base.OnTextChanged(e);

                if (this.Focused == true)
                {
                    _manuallyChanged = true;
                    this.RaiseTextChangedManually(this, EventArgs.Empty);

                    // Each focused change stops and restarts the timer, so DelayedTextChanged
                    // fires once, _textChangedDelay ms after the last change. Example: with a
                    // delay of 500, typing at 200 ms intervals fires once, 500 ms after the final
                    // key.
                    if (_textChangedDelay > 0)
                    {
                        this.StartTimerDelayedTextChange();
                    }
                }
                else
                {
                    // Nicht vom User manuell geändert
                    _manuallyChanged = false;
                }


                // OnTextChange validation runs for programmatic-free changes only, since it sits
                // inside the events-enabled branch.
                if (this.RegExAutoValidate == PELMETRARegExAutoValidate.OnTextChange)
                {
                    // Setzt auch Error !!!
                    this.PELMETRAValidateRegExPattern();
                }

            }
            else
            {
                _manuallyChanged = false;
                _textChangeOccurred = false;
            }

            if (this.ReadOnly == true && this.UseWriteProtection == true)
            {
                this.XShowLabelWriteProtection();
            }

            if (this.QuickLabels != PELMETRATextBoxQuickLabels.None)
            {
                this.XAbleQuickLabels();
            }

        }

        /// <summary>
        /// Re-invokes itself on the UI thread when needed. The timer is restarted only while the
        /// box is focused, so a change arriving without focus starts nothing.
        /// </summary>
        protected void StartTimerDelayedTextChange()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(this.StartTimerDelayedTextChange));
                return;
            }

            if (_textChangedDelay > 0)
            {
                if (_timerDelayedTextChange == null)
                {
                    _timerDelayedTextChange = new Timer();
                    _timerDelayedTextChange.Tick += this._timerDelayedTextChange_Tick;
                }

                _timerDelayedTextChange.Interval = _textChangedDelay;
                _timerDelayedTextChange.Stop();

                if (this.Focused == true)
                {
                    _timerDelayedTextChange.Start();
                }
            }
        }

        /// <summary>
        /// Does nothing when the delay is off or no timer exists yet; OnTextChanged calls it on
        /// every change.
        /// </summary>
        protected void StopTimerDelayedTextChange()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(StopTimerDelayedTextChange));
                return;
            }

            if (_textChangedDelay > 0 && _timerDelayedTextChange != null)
            {
                _timerDelayedTextChange.Stop();
            }
        }

        /// <summary>
        /// One-shot: the timer stops itself before raising, so each burst of edits fires once.
        /// </summary>
        private void _timerDelayedTextChange_Tick(object sender, EventArgs e)
        {
            _timerDelayedTextChange.Stop();
            this.OnDelayedTextChanged(e);
        }

        protected virtual void OnDelayedTextChanged(EventArgs e) => RaiseDelayedTextChanged(this, e);


        #endregion

        #region Enter-/Leave-/Validated-Region

        /// <summary>
        /// Resetting TextChangeOccurred here makes it report changes made since focus last entered
        /// the box.
        /// </summary>
        protected override void OnEnter(EventArgs e)
        {
            E2KGUIManager.DebugLog.AddIfActive("E2TextBoxes", $"{nameof(PELMETRATextBox)}.{nameof(OnEnter)}: {{0}}  [{{1}},{{2}}] {nameof(this.Focused)}:{{3}}",
                this.Name, this.SelectionStart, SelectionLength, this.Focused);

            _textChangeOccurred = false;

            // Single-line boxes only; OnClick repeats this on the first click after focus.
            if (_selectOnEnter == true && Multiline == false)
            {
                this.SelectionStart = 0;
                this.SelectionLength = this.Text.Length;
            }

            base.OnEnter(e);
        }

        protected override void OnLeave(EventArgs e)
        {
            E2KGUIManager.DebugLog.AddIfActive("E2TextBoxes", $"{nameof(PELMETRATextBox)}.{nameof(OnLeave)}: {{0}}  [{{1}},{{2}}] {nameof(this.Focused)}:{{3}}",
                this.Name, this.SelectionStart, SelectionLength, this.Focused);


            base.OnLeave(e);
        }

        /// <summary>
        /// base runs first, so Validated handlers run before the regex error is set.
        /// </summary>
        protected override void OnValidated(EventArgs e)
        {
            base.OnValidated(e);

            if (this.RegExAutoValidate == PELMETRARegExAutoValidate.OnValidate)
            {
                this.PELMETRAValidateRegExPattern(); // Setzt auch Error !!!
            }
        }

        /// <summary>
        /// Clicking the prompt label moves focus to the box; gaining focus hides the label.
        /// </summary>
        private void lblPromptText_Click(Object sender, EventArgs e)
        {
            this.Focus();
            this.ShowLabelPromptText();
        }

        #endregion

        #region OnGotFocus-/OnLostFocus-Region

        /// <summary>
        /// Cleared on LostFocus and set by the first OnClick afterwards, so OnClick's select-all
        /// runs only once per focus.
        /// </summary>
        private Boolean _onClickFiredAfterGotFocus = false;

        /// <summary>
        /// For multiline boxes without SelectOnEnter the caret goes to the end of the text. The
        /// prompt hides because Focused is now true, and the quick labels are re-enabled from the
        /// current text.
        /// </summary>
        protected override void OnGotFocus(EventArgs e)
        {
            E2KGUIManager.DebugLog.AddIfActive("E2TextBoxes", $"{nameof(PELMETRATextBox)}.{nameof(OnGotFocus)}: {{0}}  [{{1}},{{2}}] {nameof(this.Focused)}:{{3}}",
                this.Name, this.SelectionStart, SelectionLength, this.Focused);

            base.OnGotFocus(e);

            if (!_selectOnEnter && Multiline == true)
            {
                this.SelectionStart = Text.Length;
                this.SelectionLength = 0;
            }
            this.ShowLabelPromptText();
            this.XAbleQuickLabels();
        }

        /// <summary>
        /// Resets the click flag so the next focusing click selects again, and lets the prompt
        /// reappear if the box is empty.
        /// </summary>
        protected override void OnLostFocus(EventArgs e)
        {
            E2KGUIManager.DebugLog.AddIfActive("E2TextBoxes", $"{nameof(PELMETRATextBox)}.{nameof(OnLostFocus)}: {{0}}  [{{1}},{{2}}] {nameof(this.Focused)}:{{3}}",
                this.Name, this.SelectionStart, SelectionLength, this.Focused);

            base.OnLostFocus(e);
            _onClickFiredAfterGotFocus = false;
            this.ShowLabelPromptText();
        }

        #endregion

        #region Dblclick/MouseMove-Region
        /// <summary>
        /// A read-only, enabled box becomes editable when ActivateOnDoubleClick is set; otherwise
        /// the editor opens when ProvideTextEditor is set. Clearing ReadOnly triggers
        /// OnReadOnlyChanged, which restores the edit colors and hides the write-protection label.
        /// </summary>
        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);

            if (this.ReadOnly == true && this.Enabled == true)
            {
                if (this.ActivateOnDoubleClick == true)
                {
                    this.ReadOnly = false;
                }
                else if(this.ProvideTextEditor == true)
                {
                    this.PELMETRAShowDialogTextEditor();
                }
            }
        }

        /// <summary>
        /// The write-protection label covers the box and receives the double-click itself, so the
        /// same rules are repeated here.
        /// </summary>
        private void lblWriteProtected_DoubleClick(Object sender, EventArgs e)
        {
            if (this.ReadOnly == true && this.Enabled == true)
            {
                if (this.ActivateOnDoubleClick == true)
                {
                    this.ReadOnly = false;
                }
                else if (this.ProvideTextEditor == true)
                {
                    this.PELMETRAShowDialogTextEditor();
                }
            }
        }


        /// <summary>
        /// The event args are built only while tracking is enabled.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            if (_trackMouseMoveEvent == true)
            {
                var ea = new PELMETRATextBoxMouseMoveEventArgs(this, e);
                this.OnPELMETRATextBoxMouseMove(ea);
            }
        }

        protected virtual void OnPELMETRATextBoxMouseMove(PELMETRATextBoxMouseMoveEventArgs e)
        {
            this.RaiseTextBoxMouseMove(this, e);
        }

        #endregion

        #region OnEnabledChanged/
        /// <summary>
        /// At run time the prompt is refreshed, so a disabled box hides it.
        /// </summary>
        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);

            if (CALNETECRunMode.Active == true)
            {
                this.ShowLabelPromptText();
            }
        }

        /// <summary>
        /// Colors first, then the prompt, then the write-protection label; both branches call the
        /// same method, which itself decides whether to show or hide.
        /// </summary>
        protected override void OnReadOnlyChanged(EventArgs e)
        {
            base.OnReadOnlyChanged(e);

            this.XShowReadOnlyColors();
            this.ShowLabelPromptText();

            if (this.ReadOnly == true)
            {
                this.XShowLabelWriteProtection();
            }
            else
            {
                this.XShowLabelWriteProtection();
            }
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
        }
        #endregion

        #region MouseDown/MouseUp-Region
        protected override void OnMouseDown(MouseEventArgs e)
        {
            E2KGUIManager.DebugLog.AddIfActive("E2TextBoxes", $"{nameof(PELMETRATextBox)}.{nameof(OnMouseDown)}: {{0}}  [{{1}},{{2}}] {nameof(this.Focused)}:{{3}}",
                this.Name, this.SelectionStart, SelectionLength, this.Focused);

            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            E2KGUIManager.DebugLog.AddIfActive("E2TextBoxes", $"{nameof(PELMETRATextBox)}.{nameof(OnMouseUp)}: {{0}}  [{{1}},{{2}}] {nameof(this.Focused)}:{{3}}",
                this.Name, this.SelectionStart, SelectionLength, this.Focused);

            base.OnMouseUp(e);
        }

        /// <summary>
        /// The first click after focus repeats OnEnter's select-all, because a mouse click places
        /// the caret after OnEnter has run; later clicks position the caret normally.
        /// </summary>
        protected override void OnClick(EventArgs e)
        {
            E2KGUIManager.DebugLog.AddIfActive("E2TextBoxes", $"{nameof(PELMETRATextBox)}.{nameof(OnClick)}: {{0}}  [{{1}},{{2}}] {nameof(this.Focused)}:{{3}}",
                this.Name, this.SelectionStart, SelectionLength, this.Focused);

            base.OnClick(e);

            if (!_onClickFiredAfterGotFocus)
            {
                // this is a hack to make it work on a click-focus
                if (_selectOnEnter && Multiline == false)
                {
                    this.SelectionStart = 0;
                    this.SelectionLength = Text.Length;
                }

                _onClickFiredAfterGotFocus = true;
            }



        }
        #endregion

        #region KeyPress-Region
        /// <summary>
        /// Control characters such as Backspace always pass. Otherwise the character's class
        /// decides, in the order punctuation, digit, upper, lower, separator, white space and
        /// symbol, and setting Handled to true drops the character.
        /// </summary>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            // Runs after each class decision. Only a rejected character with the Custom flag set
            // is put to AllowedKeyPressing, and an IsAllowedChar of true lets it through after
            // all.
            void HandleCustomAllowedChar()
            {
                if (e.Handled == true && _allowedKeyPresses.HasFlag(PELMETRATextBoxAllowedChars.Custom))
                {
                    PELMETRAAllowedCharEventArgs tmp = new(e.KeyChar);
                    this.OnAllowedKeyPressing(this, tmp);

                    if(tmp.IsAllowedChar == true)
                    {
                        e.Handled = false;
                    }
                }
            }

            // base runs first, so KeyPress handlers see the original character before filtering.
            base.OnKeyPress(e);

            if (_allowedKeyPresses != PELMETRATextBoxAllowedChars.None && Char.IsControl(e.KeyChar) == false)
            {

                if (Char.IsPunctuation(e.KeyChar))
                {
                    e.Handled = _allowedKeyPresses.HasFlag(PELMETRATextBoxAllowedChars.Punctuation) == false;
                    HandleCustomAllowedChar();
                }
                else if (Char.IsDigit(e.KeyChar))
                {
                    e.Handled = _allowedKeyPresses.HasFlag(PELMETRATextBoxAllowedChars.Digit) == false;
                    HandleCustomAllowedChar();
                }
                else if (Char.IsUpper(e.KeyChar))
                {
                    e.Handled = _allowedKeyPresses.HasFlag(PELMETRATextBoxAllowedChars.Upper) == false;

                    // With the transform option, a rejected upper-case letter is turned into lower
                    // case when Lower is allowed.
                    if (e.Handled && _allowedKeyPressesTransformUpperLower)
                    {
                        if (_allowedKeyPresses.HasFlag(PELMETRATextBoxAllowedChars.Lower))
                        {
                            // Example: AllowedKeyPresses Lower with the transform on and 'A'
                            // typed: Handled becomes true, then KeyChar becomes 'a' and Handled
                            // false, so 'a' is inserted.
                            char ch = Char.ToLower(e.KeyChar);
                            e.KeyChar = ch;
                            e.Handled = false;
                        }
                    }
                    HandleCustomAllowedChar();
                }
                else if (Char.IsLower(e.KeyChar))
                {
                    e.Handled = _allowedKeyPresses.HasFlag(PELMETRATextBoxAllowedChars.Lower) == false;

                    if (e.Handled && _allowedKeyPressesTransformUpperLower)
                    {
                        // Mirror case: with Upper allowed, a typed 'b' is inserted as 'B'.
                        if (_allowedKeyPresses.HasFlag(PELMETRATextBoxAllowedChars.Upper))
                        {
                            Char ch = Char.ToUpper(e.KeyChar);
                            e.KeyChar = ch;
                            e.Handled = false;
                        }
                    }
                    HandleCustomAllowedChar();
                }
                else if (Char.IsSeparator(e.KeyChar))
                {
                    // A space is caught here, before the white-space test, so it needs the
                    // Separator flag.
                    e.Handled = (_allowedKeyPresses.HasFlag(PELMETRATextBoxAllowedChars.Separator) == false);
                    HandleCustomAllowedChar();
                }
                else if (Char.IsWhiteSpace(e.KeyChar))
                {
                    e.Handled = (_allowedKeyPresses.HasFlag(PELMETRATextBoxAllowedChars.WhiteSpace) == false);
                    HandleCustomAllowedChar();
                }
                else if (Char.IsSymbol(e.KeyChar))
                {
                    e.Handled = _allowedKeyPresses.HasFlag(PELMETRATextBoxAllowedChars.Symbol) == false;
                    HandleCustomAllowedChar();
                }
                else
                {
                    // Characters of no tested class are dropped unless the Custom check accepts
                    // them.
                    e.Handled = true;
                    HandleCustomAllowedChar();
                }
            }
        }


        /// <summary>
        /// Copy of the Enter key data, recorded when Enter is swallowed to open the editor.
        /// </summary>
        private KeyEventArgs _lastKeyEventArgs = null;

        /// <summary>
        /// With the text editor offered and the box read-only or single-line, Enter is swallowed
        /// and the editor opens 50 ms later. AcceptsReturn and multiline boxes keep Enter. Other
        /// single-line boxes suppress the key press, and with TransformEnterToTab an Enter without
        /// modifiers sends a Tab keystroke.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.KeyCode == Keys.Return)
            {
                if (_provideTextEditor == true && (ReadOnly == true || Multiline == false))
                {
                    e.Handled = true;
                    e.SuppressKeyPress = true;
                    this._lastKeyEventArgs = new KeyEventArgs(e.KeyData);

                    this.PELMETRAShowDialogTextEditorDelayed(50);
                }
                else if (AcceptsReturn == true)
                {
                    // Enter soll verwendet werden
                }
                else if (Multiline == true)
                {
                    // Weitergabe nach unten
                }
                else
                {
                    e.SuppressKeyPress = true;
                    if (e.Modifiers == Keys.None && _transformEnterToTab)
                    {
                        e.Handled = true;
                        System.Windows.Forms.SendKeys.Send("{TAB}");
                    }
                }
            }
        }

        #endregion

        #region https://codereview.stackexchange.com/questions/131211/attach-mouse-position-to-caret-in-a-text-box-control

        /// <summary>
        /// Places the caret under the mouse; OnDragOver uses this so the drop lands at the pointer.
        /// When the pointer is right of the measured text width the caret goes to the end;
        /// otherwise GetCharIndexFromPosition picks the character under it, and a negative index
        /// leaves the caret unchanged.
        /// </summary>
        public void ScrollCaretToMousePosition()
        {
            Point location = this.PointToClient(MousePosition);
            var sizeAfterTextBoxChanged = TextRenderer.MeasureText(Text, Font, this.ClientRectangle.Size, TextFormatFlags.TextBoxControl);

            if (location.X > sizeAfterTextBoxChanged.Width)
            {
                SelectionLength = 0; //this may be redundant for you
                this.SelectionStart = this.TextLength;
            }
            else
            {
                var targetCharacterPosition = this.GetCharIndexFromPosition(location);

                if (targetCharacterPosition >= 0)
                {
                    SelectionLength = 0;   //this may be redundant for you
                    this.SelectionStart = targetCharacterPosition;
                }
            }
        }

        #endregion

        #region OnDragOver-/OnDragDrop-Region
        /// <summary>
        /// Offers Copy only if the source allows it. The box takes focus and the caret follows the
        /// mouse, so the pasted text goes in at the pointer.
        /// </summary>
        protected override void OnDragOver(DragEventArgs e)
        {
            base.OnDragOver(e);
            if (_useTextDragDropHandling == true && e.Data.GetDataPresent(DataFormats.Text))
            {
                var DroppedText = (String)e.Data.GetData(DataFormats.Text);
                e.Effect = e.AllowedEffect & DragDropEffects.Copy;

                this.Focus();

                this.ScrollCaretToMousePosition();
            }
        }

        protected override void OnDragDrop(DragEventArgs e)
        {
            base.OnDragDrop(e);

            if (_useTextDragDropHandling == true && e.Data.GetDataPresent(DataFormats.Text))
            {
                var DroppedText = (String)e.Data.GetData(DataFormats.Text);
                e.Effect = e.AllowedEffect & DragDropEffects.Copy;

                // Both the text in and out start as the dropped text. Any non-empty TextOut is
                // pasted with a leading space. An empty TextOut cancels the drop.
                var args = new PELMETRATextBoxTextTransformationEventArgs(DroppedText, DroppedText);
                this.OnPELMETRADragDropTransformText(args);

                // PasteText raises TextChanged and focuses the box. The focus timer then
                // re-focuses after 100 ms if focus is not on the box.
                if (args.TextOut != "")
                {
                    this.PasteText(" " + args.TextOut, true, true, true);
                    this.StartTimerSetFocus(E2KMULTIPURPOSETIMER_DELAY_TIMERSETFOCUS);
                }
            }
        }

        /// <summary>
        /// Raises DragDropTransformText; handlers may change TextOut, and setting it to an empty
        /// string cancels the paste.
        /// </summary>
        protected virtual void OnPELMETRADragDropTransformText(PELMETRATextBoxTextTransformationEventArgs yArgs)
            => this.RaiseDragDropTransformText(this, yArgs);

        #endregion

        /// <summary>
        /// Re-invokes itself on the UI thread with the integer delegate when needed. Intervals of
        /// zero or below do nothing, and the timer starts only when the box is not already focused.
        /// </summary>
        protected void StartTimerSetFocus(Int32 yIntervall)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new CALNETEC.Common.Delegates.IntTellerDelegate(this.StartTimerSetFocus), new Object[] { yIntervall });
                return;
            }

            if (yIntervall > 0)
            {
                if (timerSetFocus == null)
                {
                    timerSetFocus = new Timer(_components);
                    timerSetFocus.Tick += timerFocus_Tick;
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
            if (this.InvokeRequired)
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
        /// One-shot: stops, then focuses the box once.
        /// </summary>
        private void timerFocus_Tick(Object sender, EventArgs e)
        {
            timerSetFocus.Stop();
            this.Focus();
        }

        /// <summary>
        /// Hook called by the ToolTipText setter only when the value changed.
        /// </summary>
        protected virtual void OnToolTipTextChanged()
        {
        }

        #region Multi - Purpose - Timer
        /// <summary>
        /// Command key compared in OnPELMETRAMultiPurposeTimerElapsed to open the editor.
        /// </summary>
        private const String E2KMULTIPURPOSETIMER_CMD_SHOWDIALOGTEXTEDITOR = "E2KSHOWDIALOGTEXTEDITOR";
        /// <summary>
        /// Milliseconds the focus timer waits after a drop.
        /// </summary>
        private const Int32 E2KMULTIPURPOSETIMER_DELAY_TIMERSETFOCUS = 100;

        private Timer timerSetFocus = null;
        /// <summary>
        /// One timer serves all commands, because the pending command travels in its Tag.
        /// </summary>
        private Timer timerMultiPurpose = null;

        private delegate void StartMultiPurposeTimerDelegate(String yCommand, Int32 yIntervall, params PELMETRANameObjectPair[] yNOPs);
        /// <summary>
        /// Re-invokes itself on the UI thread when needed. It stops the timer, replaces Tag with
        /// the new command and restarts, so a second call before the tick cancels the first command
        /// and restarts the interval.
        /// </summary>
        public void PELMETRAStartMultiPurposeTimer(String yCommand, Int32 yIntervall, params PELMETRANameObjectPair[] yNOPs)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new StartMultiPurposeTimerDelegate(this.PELMETRAStartMultiPurposeTimer), new Object[] { yCommand, yIntervall, yNOPs });
                return;
            }

            if (timerMultiPurpose == null)
            {
                timerMultiPurpose = new Timer(_components);
                timerMultiPurpose.Tick += timerMultiPurpose_Tick;
            }

            timerMultiPurpose.Stop();
            timerMultiPurpose.Tag = new PELMETRATimerWithCommandEventArgs(yCommand, yIntervall, yNOPs);
            timerMultiPurpose.Interval = yIntervall;
            timerMultiPurpose.Start();
        }

        private void timerMultiPurpose_Tick(Object sender, EventArgs e)
        {
            this.OnMultiPurposeTick();
        }

        /// <summary>
        /// Stops first so each command runs once, then reads the command back from Tag.
        /// </summary>
        private void OnMultiPurposeTick()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(this.OnMultiPurposeTick));
                return;
            }

            timerMultiPurpose.Stop();
            var args = timerMultiPurpose.Tag as PELMETRATimerWithCommandEventArgs;
            this.OnPELMETRAMultiPurposeTimerElapsed(args);
        }

        /// <summary>
        /// Only the editor command is handled here; overrides can add commands and call base for
        /// this one.
        /// </summary>
        protected virtual void OnPELMETRAMultiPurposeTimerElapsed(PELMETRATimerWithCommandEventArgs e)
        {
            if (e.Command == E2KMULTIPURPOSETIMER_CMD_SHOWDIALOGTEXTEDITOR)
            {
                this.PELMETRAShowDialogTextEditor();
            }
        }

        public void PELMETRAStopMultiPurposeTimer()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(this.PELMETRAStopMultiPurposeTimer));
                return;
            }

            // Does nothing before the first start; the pending command stays in Tag but does not
            // run.
            if (timerMultiPurpose != null)
            {
                timerMultiPurpose.Stop();
            }
        }

        #endregion

        #region CommaSeparatedIds-Methoden

        /// <summary>
        /// Writes through SetTextProgrammatically, so it raises TextSetProgrammatically and not
        /// TextChangedManually, and the list is clipped to MaxLength.
        /// </summary>
        public void SetIDsCommaSeparated(IEnumerable<Guid> yIDs) => this.SetTextProgrammatically(CommaSeparated.GetList(yIDs));

        /// <summary>
        /// Parses whatever the current Text holds, including manual edits.
        /// </summary>
        public Guid[] GetIDsCommaSeparated() => PELMETRAStringHelpers.GetIDs(Text);

        #endregion

        #region CommaSeparatedInts-Methoden

        public void SetIntsCommaSeparated(IEnumerable<Int32> yInts) => this.SetTextProgrammatically(CommaSeparated.GetList(yInts));

        public Int32[] GetIntsCommaSeparated() => PELMETRAStringHelpers.GetInts(Text);

        #endregion

        #region Set/Get-Methoden
        /// <summary>
        /// ReadOnly is set first, so yBackColor overrides the color OnReadOnlyChanged applied. When
        /// ReadOnlyBackColor is set and the box is editable, the new color is recorded as the edit
        /// color.
        /// </summary>
        public void SetReadOnly(Boolean yReadOnly, Color yBackColor)
        {
            this.ReadOnly = yReadOnly;
            this.BackColor = yBackColor;
        }

        #endregion
        #region QuickLabels-extensions

        private PELMETRALabel lblCopy = null;
        private PELMETRALabel lblDelete = null;

        #region SetupQuickLabelsIsSpecified-

        /// <summary>
        /// Brings the labels in line with the flags. A set flag creates its label once, disabled
        /// and docked on the side away from the text; a cleared flag unhooks, removes and disposes
        /// an existing label. Exceptions are logged and not rethrown.
        /// </summary>
        private void SetupQuickLabelsIsSpecified()
        {
            try
            {
                if (_quickLabels.HasFlag(PELMETRATextBoxQuickLabels.Delete))
                {
                    if (lblDelete == null)
                    {
                        lblDelete = new() // sollte schnell gehen
                        {
                            Width = 21,
                            Enabled = false,
                            Dock = this.TextAlign == HorizontalAlignment.Right ? DockStyle.Left : DockStyle.Right,
                            Cursor = Cursors.Arrow
                        };
                        lblDelete.PELMETRASetImage(PELMETRAImageNames.COMMON.Clear);

                        lblDelete.MouseClick += this.lblDelete_MouseClick;
                        lblDelete.MouseEnter += this.lblDelete_MouseEnter;
                        lblDelete.MouseLeave += this.lblDelete_MouseLeave;

                        // The label goes into this box's Controls, so it is drawn inside the text
                        // area.
                        this.Controls.Add(lblDelete);

                        this.ToolTipLabelsJIT.SetToolTipText(lblDelete, "Löscht den aktuellen Text.");
                    }
                }
                else if (lblDelete != null)
                {
                    this.ToolTipLabelsJIT.SetToolTipText(lblDelete, "");
                    lblDelete.MouseClick -= this.lblDelete_MouseClick;
                    lblDelete.MouseEnter -= this.lblDelete_MouseEnter;
                    lblDelete.MouseLeave -= this.lblDelete_MouseLeave;

                    this.Controls.Remove(lblDelete);
                    lblDelete.Dispose();
                    lblDelete = null;
                }

                if (_quickLabels.HasFlag(PELMETRATextBoxQuickLabels.Copy))
                {
                    if (lblCopy == null)
                    {
                        lblCopy = new() // sollte schnell gehen
                        {
                            Width = 21,
                            Enabled = false,
                            Dock = this.TextAlign == HorizontalAlignment.Right ? DockStyle.Left : DockStyle.Right,
                            Cursor = Cursors.Arrow
                        };
                        lblCopy.PELMETRASetImage(PELMETRAImageNames.EDIT.SmallCopy);

                        lblCopy.MouseClick += this.lblCopy_MouseClick;
                        lblCopy.MouseEnter += this.lblCopy_MouseEnter;
                        lblCopy.MouseLeave += this.lblCopy_MouseLeave;


                        this.Controls.Add(lblCopy);

                        this.ToolTipLabelsJIT.SetToolTipText(lblCopy, "Kopiert den aktuellen Text\r\nin die Zwischenablage.");
                    }
                }
                else if (lblCopy != null)
                {
                    this.ToolTipLabelsJIT.SetToolTipText(lblCopy, "");

                    lblCopy.MouseClick -= this.lblCopy_MouseClick;
                    lblCopy.MouseEnter -= this.lblCopy_MouseEnter;
                    lblCopy.MouseLeave -= this.lblCopy_MouseLeave;


                    this.Controls.Remove(lblCopy);
                    lblCopy.Dispose();
                    lblCopy = null;
                }
            }
            catch (Exception ex)
            {
                DebugLogE.WriteLine(new ExceptionInfo(ex));
            }
        }
        #endregion

        /// <summary>
        /// Keeps the quick labels on the side away from the text when the alignment changes.
        /// </summary>
        protected override void OnTextAlignChanged(EventArgs e)
        {
            base.OnTextAlignChanged(e);

            if (lblDelete != null)
            {
                lblDelete.Dock = this.TextAlign == HorizontalAlignment.Right ? DockStyle.Left : DockStyle.Right;
            }

            if (lblCopy != null)
            {
                lblCopy.Dock = this.TextAlign == HorizontalAlignment.Right ? DockStyle.Left : DockStyle.Right;
            }
        }

        /// <summary>
        /// Hovering re-evaluates the enabled state from the current text.
        /// </summary>
        private void lblDelete_MouseLeave(Object sender, EventArgs e)
        {
            this.XAbleQuickLabels();
        }

        private void lblDelete_MouseEnter(Object sender, EventArgs e)
        {
            this.XAbleQuickLabels();
        }

        private void lblCopy_MouseLeave(Object sender, EventArgs e)
        {
            this.XAbleQuickLabels();
        }

        private void lblCopy_MouseEnter(Object sender, EventArgs e)
        {
            this.XAbleQuickLabels();
        }

        /// <summary>
        /// Both labels are enabled only while the raw text is non-empty; text made only of spaces
        /// counts as content here.
        /// </summary>
        private void XAbleQuickLabels()
        {
            if (_quickLabels != PELMETRATextBoxQuickLabels.None)
            {
                if (lblDelete != null)
                {
                    lblDelete.Enabled = !IsEmpty();
                }

                if (lblCopy != null)
                {
                    lblCopy.Enabled = !IsEmpty();
                }
            }
        }

        /// <summary>
        /// Copies the trimmed text, so surrounding spaces are left out of the clipboard.
        /// </summary>
        private void lblCopy_MouseClick(object sender, MouseEventArgs e)
        {
            if (this.TextLength > 0)
            {
                PELMETRAClipBoard.SetText(this.TextTrimmed);
            }
        }

        /// <summary>
        /// Clear is not wrapped in a _uiEvents section, so it raises TextChanged like a user edit.
        /// </summary>
        private void lblDelete_MouseClick(object sender, MouseEventArgs e)
        {
            if (this.TextLength > 0)
            {
                this.Clear();
            }
        }
        #endregion


        #region WndProc--Region
        #region WM_PASTE-Definition-Region

        /// <summary>
        /// Windows message id of WM_PASTE, matched in WndProc.
        /// </summary>
        private const Int32 WM_PASTE = 0x0302;

        /// <summary>
        /// base runs first, so the paste has been applied before TextPasted is raised for each
        /// WM_PASTE the control receives.
        /// </summary>
        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            base.WndProc(ref m);
            if (m.Msg == WM_PASTE)
            {
                this.RaiseTextPasted(this, EventArgs.Empty);
            }
        }

        #endregion
        #endregion

        #endregion

        /// <summary>
        /// Explicit members map the menu interface onto the base TextBox. Enabled and ReadOnly go
        /// straight to base, so Available is not updated when the menu changes Enabled.
        /// </summary>
        String IE2KEditTextContextMenuMember.Name { get => this.Name; set => this.Name = value; }
        Boolean IE2KEditTextContextMenuMember.Enabled { get => base.Enabled; set => base.Enabled = value; }
        Boolean IE2KEditTextContextMenuMember.ReadOnly { get => base.ReadOnly; set => base.ReadOnly = value; }
        Boolean IE2KEditTextContextMenuMember.CanUndo => base.CanUndo;
        Boolean IE2KEditTextContextMenuMember.CanSelect => base.CanSelect;
        void IE2KEditTextContextMenuMember.Undo() => base.Undo();
        void IE2KEditTextContextMenuMember.Copy() => base.Copy();
        void IE2KEditTextContextMenuMember.Cut() => base.Cut();
        void IE2KEditTextContextMenuMember.Clear() => base.Clear();
        Boolean IE2KEditTextContextMenuMember.Focus() => base.Focus();
        void IE2KEditTextContextMenuMember.Select() => base.Select();
        void IE2KEditTextContextMenuMember.SelectAll() => base.SelectAll();
    }

    #endregion
}
