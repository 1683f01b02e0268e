/*
 * Provides the shared behaviour of numeric text boxes whose value lives in a subclass: the
 * abstract On... hooks supply the numeric type and the formatted text, parse text into the value,
 * check the value, and report and flip its sign. While CALNETECRunMode is active, each text change
 * with _uiEvents enabled is stripped to digits, separators and minus signs. That text goes through
 * OnTryParseNumericValue, and the box is then rewritten from the stored value by
 * SetTextAccordingToNumericValue, with the caret moved back near where the user left it. Key
 * handling makes the caret step over decimal and group separators and turns the minus key into a
 * sign toggle. Focus handling can switch the box to left alignment while it is edited and restore
 * the old alignment afterwards.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using CALNETEC.Common;

#region Namensraum CALNETEC.Windows.Forms.TextBoxes

namespace CALNETEC.Windows.Forms.TextBoxes
{
    #region PELMETRANumericTextBoxBase

    /// <summary>
    /// Subclasses must keep the numeric value consistent with the hooks, because every reformat
    /// reads it back through OnGetTextFormatted and OnIsNumericValueNegative.
    /// </summary>
    public abstract class PELMETRANumericTextBoxBase : PELMETRATextBox, IE2KEventNotifier
    {
        #region Felder

        /// <summary>
        /// Each instance uses its own object as the key for its handler list in Component.Events,
        /// so handlers of different boxes never mix.
        /// </summary>
        private object _eventKeyPELMETRAEventOccurred = new object();

        private bool _allowNegative;
        private Color _negativeColor = Color.Red;
        /// <summary>
        /// ForeColor saved before the negative colour was applied; Color.Empty means no colour is
        /// currently swapped out.
        /// </summary>
        private Color _originalForeColor = Color.Empty;
        private bool _leftAlignOnEnter;
        /// <summary>
        /// Alignment that OnLostFocus restores; it is written only in OnGotFocus while
        /// LeftAlignOnEnter is set.
        /// </summary>
        private HorizontalAlignment _lastAlign = HorizontalAlignment.Center;
        private bool _showZeroAsBlank;
        /// <summary>
        /// Set only while OnGotFocus or OnLostFocus assigns TextAlign, and makes both handlers skip
        /// their alignment logic during that assignment.
        /// </summary>
        private bool _dontChangeAlignOnLostFocus;
        #endregion


        #region Ereignisse

        [Category("PELMETRAEventNotifier")]
        public event PELMETRANotificationEventHandler PELMETRAEventOccurred
        {
            // Handlers are combined in the control's EventHandlerList under the per-instance key
            // instead of a delegate field.
            add { this.Events.AddHandler(this._eventKeyPELMETRAEventOccurred, value); }
            remove { this.Events.RemoveHandler(this._eventKeyPELMETRAEventOccurred, value); }
        }

        protected bool IsHookedPELMETRAEventOccurred()
        {
            return ( this.Events[ this._eventKeyPELMETRAEventOccurred ] != null );
        }

        private void RaisePELMETRAEventOccurred( object ySender, PELMETRANotificationEventArgs yArgs )
        {
            // Reads the combined delegate once; with no subscribers the lookup returns null and
            // nothing is raised.
            PELMETRANotificationEventHandler handler = (PELMETRANotificationEventHandler)this.Events[ this._eventKeyPELMETRAEventOccurred ];

            if ( handler != null )
            {
                handler( ySender, yArgs );
            }
        }

        #endregion


        #region Abstrakte Routinen

        /// <summary>
        /// Hooks the subclass implements: OnTryParseNumericValue returns whether the text was
        /// accepted into the value, and OnGetMinusNullString gives the text shown for a negative
        /// sign with no digits yet.
        /// </summary>
        protected abstract PELMETRANumericType OnGetNumericType();
        protected abstract void OnCheckNumericValue();
        protected abstract string OnGetTextFormatted();
        protected abstract bool OnTryParseNumericValue( string yText );
        protected abstract string OnGetMinusNullString();
        protected abstract bool OnIsNumericValueNull();
        protected abstract bool OnIsNumericValueNegative();
        protected abstract void OnChangeSignOfNumericValue();

        #endregion


        #region Konstruktoren

        /// <summary>
        /// Runs the subclass override of OnGetTextFormatted before the subclass constructor body,
        /// so that override may rely only on field initializers.
        /// </summary>
        public PELMETRANumericTextBoxBase()
        {
            this.SetTextProgrammatically( this.OnGetTextFormatted() );
        }

        #endregion


        #region Öffentliche Eigenschaften

        #region prinzipiell

        /// <summary>
        /// Read-only view of the current text for the property grid, since Text itself is hidden
        /// from the designer below.
        /// </summary>
        [Browsable( true )]
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Visible )]
        [Category( "PELMETRANumericTextBox" )]
        public string ATextPreview
        {
            get
            {
                return base.Text;
            }
        }

        /// <summary>
        /// Hidden from the designer and never serialized, because the text is always rebuilt from
        /// the numeric value.
        /// </summary>
        [Browsable( false )]
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
        public override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                base.Text = value;
            }
        }

        [Browsable( false )]
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
        protected PELMETRANumericType NumericType
        {
            get
            {
                return this.OnGetNumericType();
            }
        }

        /// <summary>
        /// Rewrites the text and colour from the current value; settings that change the display
        /// call this.
        /// </summary>
        public void RefreshValue()
        {
            this.SetTextAccordingToNumericValue();
        }

        /// <summary>
        /// The prompt text is offered only while the box is left-aligned.
        /// </summary>
        protected override bool OnCanShowPromptText()
        {
            return ( this.TextAlign == HorizontalAlignment.Left );
        }

        #endregion
        #region Design
        #region AllowNegative

        /// <summary>
        /// Designer default; ShouldSerializeAllowNegative and ResetAllowNegative compare against
        /// it, so a subclass override changes what counts as unchanged.
        /// </summary>
        protected virtual bool DefaultValueAllowNegative()
        {
            return false;
        }

        [Browsable( true )]
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Visible )]
        [Category( "PELMETRANumericTextBox" )]
        public bool AllowNegative
        {
            get
            {
                return this._allowNegative;
            }
            set
            {
                this._allowNegative = value;
            }
        }

        /// <summary>
        /// Found by the designer through the ShouldSerialize/Reset naming pattern; the property is
        /// written only when it differs from the default.
        /// </summary>
        private bool ShouldSerializeAllowNegative()
        {
            return ( this._allowNegative != this.DefaultValueAllowNegative() );
        }

        private void ResetAllowNegative()
        {
            this._allowNegative = this.DefaultValueAllowNegative();
        }

        #endregion

        #region NegativeColor

        protected virtual Color DefaultValueNegativeColor()
        {
            return Color.Red;
        }

        [Browsable( true )]
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Visible )]
        [Category( "PELMETRANumericTextBox" )]
        public Color NegativeColor
        {
            get
            {
                return this._negativeColor;
            }
            set
            {
                this._negativeColor = value;
            }
        }

        private bool ShouldSerializeNegativeColor()
        {
            return ( this._negativeColor != this.DefaultValueNegativeColor() );
        }

        private void ResetNegativeColor()
        {
            this._negativeColor = this.DefaultValueNegativeColor();
        }

        #endregion

        #region LeftAlignOnEnter

        [Browsable( true )]
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Visible )]
        [DefaultValue( false )]
        [Category( "PELMETRANumericTextBox" )]
        public bool LeftAlignOnEnter
        {
            get
            {
                return this._leftAlignOnEnter;
            }
            set
            {
                this._leftAlignOnEnter = value;
            }
        }

        #endregion

        #region ShowZeroAsBlank

        [Browsable( true )]
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Visible )]
        [DefaultValue( false )]
        [Category( "PELMETRANumericTextBox" )]
        public bool ShowZeroAsBlank
        {
            get
            {
                return this._showZeroAsBlank;
            }
            set
            {
                this._showZeroAsBlank = value;
                // Redraws at once so the new setting applies to the current value.
                this.RefreshValue();
            }
        }

        #endregion
        #endregion
        #endregion


        #region Interne Routinen

        /// <summary>
        /// A value change is raised as this control's own PELMETRAEventOccurred with an empty
        /// message; every other notification type goes to the base class unchanged.
        /// </summary>
        protected override void OnPELMETRADataChangedNotification( PELMETRANotificationEventType yEventType )
        {
            if ( yEventType == PELMETRANotificationEventType.ControlValueChange )
            {
                this.RaisePELMETRAEventOccurred( this, new PELMETRANotificationEventArgs( this, yEventType, "" ) );
            }
            else
            {
                base.OnPELMETRADataChangedNotification( yEventType );
            }
        }

        protected override void OnValidating( CancelEventArgs e )
        {
            base.OnValidating( e );

            // On validation the value is checked and the text rewritten even if OnTextChanged
            // skipped the check while focused.
            if ( CALNETECRunMode.Active )
            {
                this.OnCheckNumericValue();
                this.OnSetTextAccordingToNumericValue();
            }
        }

        protected override void OnHandleCreated( EventArgs e )
        {
            base.OnHandleCreated( e );

            if ( CALNETECRunMode.Active )
            {
                // Checks the value and writes its text inside a _uiEvents section once the window
                // handle exists.
                using ( this._uiEvents.PushPopSection() )
                {
                    this.OnCheckNumericValue();
                    this.SetTextAccordingToNumericValue();
                }
            }
        }

        protected override void OnGotFocus( EventArgs e )
        {
            base.OnGotFocus( e );

            // Switches to left alignment only once per focus: when the box is not already
            // left-aligned, LeftAlignOnEnter is set and no alignment change is in progress.
            if ( CALNETECRunMode.Active && ( this.TextAlign != HorizontalAlignment.Left ) && this._leftAlignOnEnter && !this._dontChangeAlignOnLostFocus )
            {
                this._lastAlign = this.TextAlign;
                this._dontChangeAlignOnLostFocus = true;
                // The guard is raised around this assignment so that focus events it may cause do
                // not save or restore alignment again.
                this.TextAlign = HorizontalAlignment.Left;
                this._dontChangeAlignOnLostFocus = false;
            }
            else if ( CALNETECRunMode.Active && this._leftAlignOnEnter && !this._dontChangeAlignOnLostFocus )
            {
                // Already left-aligned: OnLostFocus keeps it as it is.
                this._lastAlign = this.TextAlign;
            }
        }

        protected override void OnLostFocus( EventArgs e )
        {
            // Restores the alignment saved on focus; when it was already Left nothing has to
            // change.
            if ( CALNETECRunMode.Active && ( this._lastAlign != HorizontalAlignment.Left ) && this._leftAlignOnEnter && !this._dontChangeAlignOnLostFocus )
            {
                this._dontChangeAlignOnLostFocus = true;
                this.TextAlign = this._lastAlign;
                this._dontChangeAlignOnLostFocus = false;
            }

            // The alignment is restored before the base handler and LostFocus subscribers run.
            base.OnLostFocus( e );
        }

        protected override void OnKeyPress( KeyPressEventArgs e )
        {
            base.OnKeyPress( e );

            // Letters are swallowed; digits, separators and other characters reach the text box
            // and are filtered later by OnTextChanged.
            if ( char.IsLetter( e.KeyChar ) )
            {
                e.Handled = true;
            }
        }

        protected override void OnKeyDown( KeyEventArgs e )
        {
            E2KGUIManager.DebugLog.AddIfActive( "E2TextBoxes", "PELMETRANumericTextBoxBase.OnKeyDown: {0}", e.KeyData );

            // Ctrl+Shift+V replaces the whole text with the clipboard, and Ctrl+Shift+C copies the
            // whole text, whatever the selection.
            if ( e.Control && e.Shift && ( e.KeyCode == Keys.V ) )
            {
                this.SelectAll();
                this.Paste();

                e.Handled = true;
                e.SuppressKeyPress = true;
            }
            else if ( e.Control && e.Shift && ( e.KeyCode == Keys.C ) )
            {
                this.SelectAll();
                this.Copy();

                e.Handled = true;
                e.SuppressKeyPress = true;
            }
            else if ( ( e.KeyCode == Keys.OemMinus ) || ( e.KeyCode == Keys.Subtract ) )
            {
                // The minus key never inserts a character: it toggles the sign when negatives are
                // allowed and is swallowed in either case.
                if ( this.AllowNegative )
                {
                    // With no value or a fully selected text, the minus key only switches between
                    // the minus-null string and the same string without its first character, with
                    // the caret placed after or before the sign.
                    if ( this.OnIsNumericValueNull() || ( this.SelectionLength == this.Text.Length ) )
                    {
                        if ( this.Text.StartsWith( "-" ) )
                        {
                            this.Text = this.OnGetMinusNullString().Substring( 1 );
                            this.SelectionStart = 0;
                        }
                        else
                        {
                            this.Text = this.OnGetMinusNullString();
                            this.SelectionStart = 1;
                        }
                    }
                    else
                    {
                        // The caret shift is worked out before the sign flips: a negative value
                        // loses its leading minus, so the caret moves one left (never below 0); a
                        // positive value gains one, so it moves one right.
                        int yNewStart = this.SelectionStart + ( this.OnIsNumericValueNegative() ? -1 : 1 );
                        this.OnChangeSignOfNumericValue();
                        this.SelectionStart = Math.Max( yNewStart, 0 );
                    }
                }
                e.Handled = true;
                e.SuppressKeyPress = true;
            }
            else
            {
                // For decimal types, Delete right before the decimal separator or Backspace right
                // after it only moves the caret past the separator, so the separator cannot be
                // erased.
                if ( this.NumericType != PELMETRANumericType.Integer )
                {
                    int yIndexDecimalSeparator = this.Text.IndexOf( this.DecimalSeparator.ToString() );

                    if ( yIndexDecimalSeparator >= 0 )
                    {
                        if ( e.KeyCode == Keys.Delete )
                        {
                            if ( yIndexDecimalSeparator == this.SelectionStart )
                            {
                                e.Handled = true;
                                e.SuppressKeyPress = true;
                                this.SelectionStart++;
                                return;
                            }
                        }
                        else if ( e.KeyCode == Keys.Back )
                        {
                            if ( yIndexDecimalSeparator == ( this.SelectionStart - 1 ) )
                            {
                                e.Handled = true;
                                e.SuppressKeyPress = true;
                                this.SelectionStart--;
                                return;
                            }
                        }
                    }
                }

                // Same rule for every group separator in the text: the caret steps over it instead
                // of deleting it.
                for ( int yIndexText = 0; yIndexText < this.Text.Length; yIndexText++ )
                {
                    if ( this.Text[ yIndexText ] == this.GroupSeparator )
                    {
                        if ( e.KeyCode == Keys.Delete )
                        {
                            if ( yIndexText == this.SelectionStart )
                            {
                                e.Handled = true;
                                e.SuppressKeyPress = true;
                                this.SelectionStart++;
                                return;
                            }
                        }
                        else if ( e.KeyCode == Keys.Back )
                        {
                            if ( yIndexText == ( this.SelectionStart - 1 ) )
                            {
                                e.Handled = true;
                                e.SuppressKeyPress = true;
                                this.SelectionStart--;
                                return;
                            }
                        }
                    }
                }


                // Comma, period or the keypad decimal key jump the caret to just after the decimal
                // separator; with no separator in the text IndexOf gives -1, so the caret goes to
                // 0.
                if ( this.NumericType != PELMETRANumericType.Integer )
                {
                    if ( ( e.KeyCode == Keys.Oemcomma ) || ( e.KeyCode == Keys.OemPeriod ) || ( e.KeyCode == Keys.Decimal ) )
                    {
                        this.SelectionStart = this.Text.IndexOf( this.DecimalSeparator ) + 1;
                        this.SelectionLength = 0;
                        e.Handled = true;
                        e.SuppressKeyPress = true;
                        return;
                    }
                }
                
                base.OnKeyDown( e );
            }
        }

        protected override void OnKeyUp( KeyEventArgs e )
        {
            E2KGUIManager.DebugLog.AddIfActive( "E2TextBoxes", "PELMETRANumericTextBoxBase.OnKeyUp: {0}", e.KeyData );
            base.OnKeyUp( e );
        }

        protected override void OnTextChanged( EventArgs e )
        {
            // Outside run mode the method returns before base.OnTextChanged, so TextChanged is not
            // raised there at all.
            if ( !CALNETECRunMode.Active )
                return;

            E2KGUIManager.DebugLog.AddIfActive( "E2TextBoxes", "PELMETRANumericTextBoxBase.OnTextChanged" );

            // Reformatting is skipped when _uiEvents is not enabled; the reformatting below runs
            // inside a _uiEvents section.
            if ( this._uiEvents.Enabled )
            {
                using ( this._uiEvents.PushPopSection() )
                {
                    if ( this.NumericType == PELMETRANumericType.Integer )
                    {
                        // While the text equals the minus-null string, the user has typed a sign
                        // with no digits, and the text is left as it is.
                        if ( this.Text != this.OnGetMinusNullString() )
                        {
                            int ySelStart = this.SelectionStart;

                            // Digits after the decimal separator are dropped; for example, with
                            // ',' as decimal separator, "1.234,56" becomes "1234".
                            string yStrippedText = this.StripTextToInteger( this.Text );

                            if ( this.OnTryParseNumericValue( yStrippedText ) )
                            {
                                // While the user is typing, the value is parsed but not checked;
                                // the check follows once the box has lost focus or on validation.
                                if ( !this.Focused )
                                {
                                    this.OnCheckNumericValue();
                                }
                            }

                            // Reformats even when parsing failed, so rejected input is replaced by
                            // the text of the last accepted value.
                            this.OnSetTextAccordingToNumericValue();

                            if ( this.Focused )
                            {
                                // The caret is restored by index, so inserted or removed group
                                // separators can shift it relative to the digits.
                                this.SelectionStart = ySelStart;
                            }
                        }
                    }
                    else
                    {
                        if ( this.Text.StartsWith( this.OnGetMinusNullString() ) )
                        {
                            // With only a sign and the zero text, the character at index 1 is
                            // selected so the next digit overwrites it.
                            if ( this.Focused && ( this.SelectionStart <= 2 ) )
                            {
                                this.SelectionStart = 1;
                                this.SelectionLength = 1;
                            }
                        }
                        else
                        {
                            int yCountGroupSeparators = StringHelpers.CharCount( this.Text, this.GroupSeparator );
                            int yCountDecimalSeparators = StringHelpers.CharCount( this.Text, this.DecimalSeparator );
                            int ySelStart = this.SelectionStart;

                            // A leading zero before a decimal separator at index 2 or later, with
                            // the caret at 1, moves the saved caret to 0.
                            if ( this.Text.StartsWith( "0" ) && ( this.Text.IndexOf( this.DecimalSeparator ) > 1 ) && ( ySelStart == 1 ) )
                            {
                                ySelStart = 0;
                            }

                            // Group separators and any other characters are dropped; only digits,
                            // the decimal separator and minus signs reach the parser.
                            string yStrippedText = this.StripTextToDecimal( this.Text );

                            // A doubled minus cancels out, so "--5" is parsed as "5".
                            yStrippedText = yStrippedText.Replace( "--", "" );

                            // Unlike the integer path, a parsed decimal value is checked at once,
                            // even while the box has focus.
                            if ( this.OnTryParseNumericValue( yStrippedText ) )
                            {
                                this.OnCheckNumericValue();
                            }

                            this.OnSetTextAccordingToNumericValue();

                            if ( this.Focused )
                            { 
                                // A leading zero (or the zero after a minus) is selected when the
                                // caret is at its start, so the next digit replaces it.
                                if ( this.Text.StartsWith( "0" ) && ( ySelStart <= 1 ) )
                                {
                                    this.SelectionStart = 0;
                                    this.SelectionLength = 1;
                                }
                                else if ( this.Text.StartsWith( "-0" ) && ( ySelStart <= 2 ) )
                                {
                                    this.SelectionStart = 1;
                                    this.SelectionLength = 1;
                                }
                                else
                                {

                                    int yCountGroupSeparatorsAfter = StringHelpers.CharCount( this.Text, this.GroupSeparator );

                                    // Follows the group separators added or removed by the
                                    // reformat; with '.' grouping and ',' decimals, typing 9 at
                                    // caret 3 of "999,00" gives "9999,00" with the caret at 4,
                                    // reformatted to "9.999,00", so the caret goes to 5, still
                                    // before the ','.
                                    if ( yCountGroupSeparators < yCountGroupSeparatorsAfter )
                                    {
                                        this.SelectionStart = ySelStart + 1;
                                    }
                                    else if ( yCountGroupSeparators > yCountGroupSeparatorsAfter )
                                    {
                                        this.SelectionStart = Math.Max( ySelStart - 1, 0 );
                                    }
                                    else
                                    {
                                        this.SelectionStart = ySelStart;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Listeners are notified only after the text has been reformatted and the caret
            // placed.
            base.OnTextChanged( e );
        }

        /// <summary>
        /// Overridable step used by validation and text changes; the handle-created path and
        /// RefreshValue call the private method directly.
        /// </summary>
        protected virtual void OnSetTextAccordingToNumericValue()
        {
            this.SetTextAccordingToNumericValue();
        }

        private void SetTextAccordingToNumericValue()
        {
            // Calls from other threads are marshalled synchronously to the UI thread and then
            // return.
            if ( this.InvokeRequired )
            {
                this.Invoke( new MethodInvoker( this.SetTextAccordingToNumericValue ) );
                return;
            }

            using ( this._uiEvents.PushPopSection() )
            {
                this.Text = this.OnGetTextFormatted();

                // The original colour is saved only when the colour actually changes, so repeated
                // negative redraws keep the first saved colour.
                if ( this.OnIsNumericValueNegative() )
                {
                    if ( this.NegativeColor != this.ForeColor )
                    {
                        this._originalForeColor = this.ForeColor;
                        this.ForeColor = this.NegativeColor;
                    }
                }
                else
                {
                    // Back to non-negative: the saved colour is restored if one was saved and the
                    // marker cleared, so a later negative value saves afresh.
                    if ( this._originalForeColor != Color.Empty )
                    {
                        if ( this.ForeColor != this._originalForeColor )
                        {
                            this.ForeColor = this._originalForeColor;
                        }
                    }

                    this._originalForeColor = Color.Empty;
                }
            }
        }

        protected char DecimalSeparator
        {
            get
            {
                return PELMETRANumericTextBoxBase.GetDecimalSeparator( this.NumericType );
            }
        }

        protected char GroupSeparator
        {
            get
            {
                return PELMETRANumericTextBoxBase.GetGroupSeparator( this.NumericType );
            }
        }

        /// <summary>
        /// Keeps digits and '-' anywhere before the first decimal separator and ignores the rest,
        /// so parsing decides whether a misplaced minus is valid.
        /// </summary>
        private string StripTextToInteger( string yText )
        {
            StringBuilder yBuilder = new StringBuilder();

            foreach ( char yChar in yText )
            {
                if ( yChar == this.DecimalSeparator )
                {
                    break;
                }
                else
                {
                    if ( char.IsDigit( yChar ) || ( yChar == '-' ) )
                    {
                        yBuilder.Append( yChar );
                    }
                }
            }

            return yBuilder.ToString();
        }

        /// <summary>
        /// Keeps every decimal separator it finds; text with two of them relies on
        /// OnTryParseNumericValue rejecting it.
        /// </summary>
        private string StripTextToDecimal( string yText )
        {
            StringBuilder yBuilder = new StringBuilder();

            foreach ( char yChar in yText )
            {
                if ( char.IsDigit( yChar ) || ( yChar == this.DecimalSeparator ) || ( yChar == '-' ) )
                {
                    yBuilder.Append( yChar );
                }
            }

            return yBuilder.ToString();
        }

        /// <summary>
        /// Uses the first character of the current culture's separator for currency or percent
        /// types, and the general number separator for all other types; GetGroupSeparator follows
        /// the same rule.
        /// </summary>
        public static char GetDecimalSeparator( PELMETRANumericType yNumericType )
        {
            switch ( yNumericType )
            {
                case PELMETRANumericType.Currency:
                    return System.Globalization.NumberFormatInfo.CurrentInfo.CurrencyDecimalSeparator[ 0 ];

                case PELMETRANumericType.Percentage:
                    return System.Globalization.NumberFormatInfo.CurrentInfo.PercentDecimalSeparator[ 0 ];

                default:
                    return System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator[ 0 ];
            }
        }

        public static char GetGroupSeparator( PELMETRANumericType yNumericType )
        {
            switch ( yNumericType )
            {
                case PELMETRANumericType.Currency:
                    return System.Globalization.NumberFormatInfo.CurrentInfo.CurrencyGroupSeparator[ 0 ];

                case PELMETRANumericType.Percentage:
                    return System.Globalization.NumberFormatInfo.CurrentInfo.PercentGroupSeparator[ 0 ];

                default:
                    return System.Globalization.NumberFormatInfo.CurrentInfo.NumberGroupSeparator[ 0 ];
            }
        }
        #endregion
    }

    #endregion
}

#endregion
