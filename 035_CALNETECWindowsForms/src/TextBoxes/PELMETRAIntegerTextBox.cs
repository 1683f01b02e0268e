using System;
using System.ComponentModel;
using System.Windows.Forms;

using System.Xml.Serialization;
using System.Xml.Schema;

using CALNETEC.Common;
using CALNETEC.Windows.Forms;
using CALNETEC.Windows.Forms.TextBoxes;

namespace CALNETEC.Windows.Forms.TextBoxes
{
/// <summary>
/// <b>Textfeld für alle Int32-Types </b>
/// </summary>
public class PELMETRAIntegerTextBox : PELMETRANumericTextBoxBase
{
    #region private instance Member

    private object _eventKeyIntegerValueChanged = new object();
    // Das Wertefeld dient dem Programmierer als Zugriffsobjekt
    private Int32 _integerValue;
    private Int32 _minimumValue = System.Int32.MinValue;
    private Int32 _maximumValue = System.Int32.MaxValue;
    private Boolean _useUpDownKeys = true;
    #endregion

    #region protected instance Method

    protected override bool IsEmpty()
    {
        // Zero counts as empty, so no distinction is made between a blank field and an entered 0.
        return (_integerValue == 0);
    }

    protected override void OnPELMETRAClearValue()
    {
        this.IntegerValue = 0;
    }

    protected override PELMETRANumericType OnGetNumericType()
    {
        return PELMETRANumericType.Integer;
    }

    protected override void OnChangeSignOfNumericValue()
    {
        this.IntegerValue = -this.IntegerValue;
    }

    protected override string OnGetMinusNullString()
    {
        // Negatives Minus-Null existiert nicht, deshalb nur das Minuszeichen
        return string.Format("-");
    }

    protected override Boolean OnIsNumericValueNegative() 
    {
        return (IntegerValue < 0);
    }

    protected override Boolean OnIsNumericValueNull()
    {
        return (IntegerValue == 0);
    }

    protected override Boolean OnTryParseNumericValue(String yText)
    {
        Boolean bResult;
        Int32 theNewValue = _integerValue;

        yText = yText.Trim();
        // Blank input parses as 0. Text that is not a valid Int32, including values past Int32
        // range, returns false and leaves _integerValue unchanged.
        if (yText == "") { yText = "0"; }
        bResult = Int32.TryParse(yText, out theNewValue);

        if (bResult)
        {
            // IntegerValueChanged is raised only when the parsed value differs from the stored
            // one.
            if (_integerValue != theNewValue)
            {
                _integerValue = theNewValue;
                PELMETRAIntegerTextBoxEventArgs e = new PELMETRAIntegerTextBoxEventArgs(_integerValue);
                OnIntegerValueChanged(e);
            }
        }

        return bResult;
    }

    protected override String OnGetTextFormatted()
    {
        if( (_integerValue == 0) && this.ShowZeroAsBlank){ return "";}
        return _integerValue.ToString();
    }

    protected override void OnCheckNumericValue()
    {
        Int32 theNewValue = _integerValue;

        //Falls negativ nicht erlaubt ist, MinValue auf 0 setzen
        Int32 minValue = _minimumValue;
        // When negatives are not allowed, the lower bound is raised to 0. For example, with
        // MinimumValue -5 the effective minimum is 0.
        if (!this.AllowNegative)
        { minValue = Math.Max(minValue, 0); }

        // The minimum is applied first and the maximum second, so if MinimumValue is greater than
        // MaximumValue the maximum wins.
        theNewValue = Math.Max(theNewValue, minValue);
        theNewValue = Math.Min(theNewValue, _maximumValue);

        // falls der Nummerische Wert sich bei einem der obigen Schritte geändert hat,
        // wird das Event 'IntegerValueChanged' ausgelöst.
        if (_integerValue != theNewValue)
        {
            _integerValue = theNewValue;
            PELMETRAIntegerTextBoxEventArgs e = new PELMETRAIntegerTextBoxEventArgs(_integerValue);
            OnIntegerValueChanged(e);
        }
    }

    /// <summary>
    /// Setzt den Text anhand des nummerischen Wertes und löst
    /// bei geänderter Textdarstellung das Event 'IntegerValueChanged' aus.
    /// </summary>
    protected override void OnSetTextAccordingToNumericValue()
    {
        String oldText = this.Text;
        base.OnSetTextAccordingToNumericValue();
        String newText = this.Text;

        // A second IntegerValueChanged can follow the one from OnCheckNumericValue when the
        // displayed text also changes, so handlers may be called twice for one assignment.
        if (oldText != newText)
        {
            PELMETRAIntegerTextBoxEventArgs e = new PELMETRAIntegerTextBoxEventArgs(_integerValue);
            OnIntegerValueChanged(e);
        }
    }

    protected virtual void OnIntegerValueChanged(PELMETRAIntegerTextBoxEventArgs e)
    {
        if (IsHookedIntegerValueChanged())
            RaiseIntegerValueChanged(this, e);
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
        if (this.UseUpDownKeys)
        {
            if (e.KeyCode == Keys.Up)
            {
                // With stepping, adding to Int32.MaxValue wraps to MinValue in unchecked
                // arithmetic, and the following range check then clamps the result to
                // MinimumValue.
                this.IntegerValue += 1;
                this.OnTextChanged(EventArgs.Empty);
                // Returning here keeps the base from handling the arrow key, so the caret does not
                // move.
                return; // Mit dem return dürfte 'base.OnKeyDown(e)' nicht aufgerufen werden!!!!!
            }
            else if (e.KeyCode == Keys.Down)
            {
                this.IntegerValue -= 1;
                this.OnTextChanged(EventArgs.Empty);
                return; // Mit dem return dürfte 'base.OnKeyDown(e)' nicht aufgerufen werden!!!!!
            }
            base.OnKeyDown(e);
        }
        else
        {
            base.OnKeyDown(e);
        }
    }

    #endregion

    #region public instance Event

    [Category("PELMETRATextBox")]
    public event PELMETRAIntegerTextBoxEventHandler IntegerValueChanged
    {
        // Dem Ereignis muss aus programmiertechnischen Gründen ein einmaliger Schlüssel zugewiesen werden...
        add { Events.AddHandler(_eventKeyIntegerValueChanged, value); }
        remove { Events.RemoveHandler(_eventKeyIntegerValueChanged, value); }
    }

    /// <summary>
    /// This method says whether the event e.x. is hooked or not
    /// <remarks>http://support.microsoft.com/default.aspx?scid=kb;en-us;311170</remarks>
    /// </summary>
    protected bool IsHookedIntegerValueChanged()
    {
        return (Events[_eventKeyIntegerValueChanged] != null);
    }

    // Diese Methode kann sowohl vom Steuerelement als auch von abgeleiteten Klassen verwendet werden, um das Ereignis auszulösen.
    private void RaiseIntegerValueChanged(object ySender, PELMETRAIntegerTextBoxEventArgs yArgs)
    {
        PELMETRAIntegerTextBoxEventHandler handler = Events[_eventKeyIntegerValueChanged] as PELMETRAIntegerTextBoxEventHandler;

        if (handler != null)
        {
            handler(ySender, yArgs);
        }
    }

    #endregion

    #region public instance Property

    public PELMETRAIntegerTextBox() : base() { }//Constructor

    [Browsable(false),
    DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public Int32 IntegerValue
    {
        get { return _integerValue; }

        set // Prüfen und String zuweisen
        {
            // The value is stored first and then clamped to the limits, so after setting, the
            // getter may return a different value than the one assigned.
            _integerValue = value;
            OnCheckNumericValue();
            OnSetTextAccordingToNumericValue();
        }
    }
    /// <summary>
    /// Diese Property gibt an, ob die UpDown-Keys als mögliche Eingabe erlaubt sind.
    /// </summary>
    [Browsable(true),
    DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
    DefaultValue(true), Category("PELMETRANumericTextBox")]
    public Boolean UseUpDownKeys
    {
        get { return _useUpDownKeys; }
        set { _useUpDownKeys = value; }
    }

    /// <summary>
    /// Diese Property gibt den kleinst-möglichen Wert an, der in diesem
    /// Text-Feld eingegeben werden kann.
    /// </summary>
    [Browsable(true),
    DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
    DefaultValue(System.Int32.MinValue), Category("PELMETRANumericTextBox")]
    public Int32 MinimumValue
    {
        get { return _minimumValue; }
        // Changing a limit does not re-check the current value; the new limit applies on the next
        // assignment or parse.
        set { _minimumValue = value; }
    }

    /// <summary>
    /// Diese Property gibt den größt-möglichen Wert an, der in diesem
    /// Text-Feld eingegeben werden kann.
    /// </summary>
    [Browsable(true),
    DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
    DefaultValue(System.Int32.MaxValue), Category("PELMETRANumericTextBox")]
    public Int32 MaximumValue
    {
        get { return _maximumValue; }
        set { _maximumValue = value; }
    }

    #endregion

    #region public instance Method

    /// <summary>
    /// Diese Prozedur dient dem Setzen
    /// des nummerischen Wertes.
    /// </summary>
    public void PELMETRASetIntegerValue(Int32 yValue, PELMETRANotificationEventType yEventType = PELMETRANotificationEventType.ControlValueChange)
    {
        // The change is compared against the raw value before clamping, so a value that is clamped
        // back to the current one still counts as a change.
        Boolean dataChanged = (_integerValue != yValue);
        Boolean forced = (yEventType == PELMETRANotificationEventType.ForcedNotification);
        
        // Numerischen Wert neu setzen
        IntegerValue = yValue; 

        // Benachrichtigungsevent auslösen (nur wenn sich auch was geändert hat)
        if (dataChanged || forced) { OnPELMETRADataChangedNotification(yEventType); }
    }

    #endregion
}

#region public class statics

/// <summary>
/// Das Event-Argument-Objekt für das Event 'IntegerValueChanged'
/// wird in dieser Routine definert.
/// </summary>
[Serializable]
public class PELMETRAIntegerTextBoxEventArgs : System.EventArgs
{
    Int32 _value;
    public PELMETRAIntegerTextBoxEventArgs(Int32 yValue) { _value = yValue; }
    public Int32 Value { get { return _value; } set { _value = value; } }
}

#endregion
}
