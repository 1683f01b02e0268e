/*
 * Holds a decimal in _decimalValue and answers the base text box's hooks for parsing, sign change,
 * clearing and formatting. Every assignment through DecimalValue runs OnCheckNumericValue, which
 * cuts the value to the fraction digits the format string shows and clamps it to the minimum and
 * maximum, and only then updates the text. DecimalValueChanged is raised from parsing and from
 * that check, and PELMETRASetDecimalValue adds the data-changed notification on top. Zero counts
 * both as empty and as null.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using CALNETEC.Common;

namespace CALNETEC.Windows.Forms.TextBoxes
{
  public abstract class PELMETRADecimalTextBoxBase : PELMETRANumericTextBoxBase
  {
    public static string GetCurrencySymbol()
    {
      return NumberFormatInfo.CurrentInfo.CurrencySymbol;
    }

    /// <summary>
    /// Formats with yFormatString and, for Currency and Percentage, swaps the Decimal group and
    /// decimal separators in the result for those of the requested type, passing each through a
    /// placeholder letter; Decimal text is left as formatted. Zero with yShowZeroAsBlank gives an
    /// empty string, without a symbol. A shown symbol is appended after one space, so 12.5 with
    /// "0.00" and "%" gives "12.50 %" in a culture that uses '.' as the decimal separator.
    /// </summary>
    public static string GetTextFormatted(decimal yDecimalValue, PELMETRANumericType yNumericType, string yFormatString, string yFormatSymbol, bool yShowZeroAsBlank, bool yShowSymbol)
    {
      if (yDecimalValue == 0.0m && yShowZeroAsBlank)
        return "";

      string rtext = yDecimalValue.ToString(yFormatString).Trim();
      switch (yNumericType)
      {
        case PELMETRANumericType.Currency:
          if (GetGroupSeparator(PELMETRANumericType.Decimal) != GetGroupSeparator(PELMETRANumericType.Currency))
          {
            rtext = rtext.Replace(GetGroupSeparator(PELMETRANumericType.Decimal), 'G').Replace('G', GetGroupSeparator(PELMETRANumericType.Currency));
          }
          if (GetDecimalSeparator(PELMETRANumericType.Decimal) != GetDecimalSeparator(PELMETRANumericType.Currency))
          {
            rtext = rtext.Replace(GetDecimalSeparator(PELMETRANumericType.Decimal), 'S').Replace('S', GetDecimalSeparator(PELMETRANumericType.Currency));
          }
          break;
        case PELMETRANumericType.Percentage:
          if (GetGroupSeparator(PELMETRANumericType.Decimal) != GetGroupSeparator(PELMETRANumericType.Percentage))
          {
            rtext = rtext.Replace(GetGroupSeparator(PELMETRANumericType.Decimal), 'G').Replace('G', GetGroupSeparator(PELMETRANumericType.Percentage));
          }
          if (GetDecimalSeparator(PELMETRANumericType.Decimal) != GetDecimalSeparator(PELMETRANumericType.Percentage))
          {
            rtext = rtext.Replace(GetDecimalSeparator(PELMETRANumericType.Decimal), 'S').Replace('S', GetDecimalSeparator(PELMETRANumericType.Percentage));
          }
          break;
      }
      if (yShowSymbol)
      {
        rtext = rtext + " " + yFormatSymbol;
      }
      return rtext;
    }

    /// <summary>
    /// Counts fraction digits by formatting only the fraction part with ten optional digits and
    /// measuring the text after the leading separator, so at most ten digits are counted and finer
    /// ones are rounded away by the formatting. The sign is ignored: -3.125 has the fraction .125
    /// and gives 3, and whole numbers give 0.
    /// </summary>
    public static int GetFractionDigits(decimal yValue)
    {
      decimal absvalue = Math.Abs(yValue);
      decimal fract = absvalue - decimal.Truncate(absvalue);
      if (fract > 0)
      {
        string rtext = (fract.ToString("." + "".PadRight(10, '#')));
        return StringHelpers.Substring(rtext, 1, 10).Length;
      }
      else { return 0; }
    }

    /// <summary>
    /// Builds a grouped format with exactly yFractionDigits fixed zeros, e.g. 3 gives "#,##0.000".
    /// </summary>
    public static string GetFormatStringForFractionDigits(int yFractionDigits)
    {
      return "#,##0." + "".PadRight(yFractionDigits, '0');
    }

    /// <summary>
    /// Chains the two helpers so that the format shows every fraction digit the value has, e.g. 2.5
    /// gives "#,##0.0".
    /// </summary>
    public static string GetFormatStringForDecimal(decimal yValue)
    {
      return GetFormatStringForFractionDigits(GetFractionDigits(yValue));
    }

    #region Protected Fields

    /// <summary>
    /// The constructor replaces this initialiser with GetDefaultFormatString, and SetFormatString
    /// changes it later.
    /// </summary>
    protected string _formatString = "#,##0.00";
    protected string _formatSymbol = "";
    protected bool _showSymbol;

    #endregion

    #region EVENTS

    /// <summary>
    /// Key under which the handlers are stored in the component's Events list; each instance has
    /// its own key.
    /// </summary>
    private object _eventKeyDecimalValueChanged = new object();

    [Category("PELMETRANumericTextBox")]
    public event PELMETRADecimalTextBoxEventHandler DecimalValueChanged
    {
      add
      {
        Events.AddHandler(_eventKeyDecimalValueChanged, value);
      }
      remove
      {
        Events.RemoveHandler(_eventKeyDecimalValueChanged, value);
      }
    }

    protected bool IsHookedDecimalValueChanged()
    {
      return Events[_eventKeyDecimalValueChanged] != null;
    }

    /// <summary>
    /// Looks the delegate up by key again and invokes it with the given sender; when no handler is
    /// stored, nothing happens.
    /// </summary>
    private void RaiseDecimalValueChanged(object ySender, PELMETRADecimalTextBoxEventArgs yArgs)
    {
      PELMETRADecimalTextBoxEventHandler myEvent = Events[_eventKeyDecimalValueChanged] as PELMETRADecimalTextBoxEventHandler;
      if (myEvent != null)
      {
        myEvent(ySender, yArgs);
      }
    }

    #endregion

    #region Constructor, Destructor

    /// <summary>
    /// The virtual default getters run here before any derived constructor body, so an override
    /// cannot rely on fields that its own constructor sets.
    /// </summary>
    public PELMETRADecimalTextBoxBase()
    {
      _formatString = GetDefaultFormatString();
      _formatSymbol = GetDefaultFormatSymbol();
    }

    #endregion

    #region oerride Helpers

    /// <summary>
    /// Zero is the empty state, so a cleared box and a typed 0 cannot be told apart.
    /// </summary>
    protected override bool IsEmpty()
    {
      return _decimalValue == 0.0m;
    }

    /// <summary>
    /// Clears through the property, so the zero is checked too: with negatives allowed and a
    /// minimum of 5, clearing leaves 5.
    /// </summary>
    protected override void OnPELMETRAClearValue()
    {
      DecimalValue = 0.0m;
    }

    protected override PELMETRANumericType OnGetNumericType()
    {
      return PELMETRANumericType.Decimal;
    }

    #endregion

    #region get .... defaults

    /// <summary>
    /// Derived boxes override these defaults; the format default also decides UsedDigits, which is
    /// two for this one.
    /// </summary>
    protected virtual string GetDefaultFormatString()
    {
      return "#,##0.00";
    }

    protected virtual string GetDefaultFormatSymbol()
    {
      return "";
    }

    /// <summary>
    /// Only ShouldSerialize and Reset read these two; the fields start at decimal.MinValue and
    /// decimal.MaxValue whatever an override returns.
    /// </summary>
    protected virtual decimal GetDefaultMinimumValue()
    {
      return decimal.MinValue;
    }

    protected virtual decimal GetDefaultMaximumValue()
    {
      return decimal.MaxValue;
    }

    #endregion

    #region Event Routines

    /// <summary>
    /// Goes through DecimalValue, so the negated value is clamped again: with negatives not
    /// allowed, negating 4 gives 0.
    /// </summary>
    protected override void OnChangeSignOfNumericValue()
    {
      DecimalValue = -DecimalValue;
    }

    /// <summary>
    /// Formats -1 with the current settings and turns each '1' into '0' to get the text of a
    /// negative zero, e.g. "-0.00" for the default format in a culture with a leading minus sign.
    /// The value is not zero, so ShowZeroAsBlank does not blank it.
    /// </summary>
    protected override string OnGetMinusNullString()
    {
      return GetTextFormatted(-1, NumericType, _formatString, _formatSymbol, ShowZeroAsBlank, _showSymbol).Replace("1", "0");
    }

    protected override string OnGetTextFormatted()
    {
      return GetTextFormatted(_decimalValue, NumericType, _formatString, _formatSymbol, ShowZeroAsBlank, _showSymbol);
    }

    protected override bool OnIsNumericValueNegative()
    {
      return _decimalValue < 0.0m;
    }

    protected override bool OnIsNumericValueNull()
    {
      return _decimalValue == 0.0m;
    }

    /// <summary>
    /// Parses with the current culture straight into the field. On failure decimal.TryParse stores
    /// 0, so an unreadable string sets the value to zero and raises DecimalValueChanged unless it
    /// was zero already. The parsed value is neither truncated nor clamped here.
    /// </summary>
    protected override bool OnTryParseNumericValue(string yText)
    {
      decimal oldvalue = _decimalValue;
      bool rb = decimal.TryParse(yText, out _decimalValue);
      if (_decimalValue != oldvalue)
      {
        PELMETRADecimalTextBoxEventArgs myargs = new PELMETRADecimalTextBoxEventArgs(_decimalValue);
        OnDecimalValueChanged(myargs);
      }

      return rb;
    }

    /// <summary>
    /// Truncates toward zero to UsedDigits fraction digits and then clamps, raising
    /// DecimalValueChanged only when this changed the field. With two digits, 12.349 becomes
    /// 1234.9, is floored to 1234 and gives 12.34; -12.349 takes the Ceiling branch and gives
    /// -12.34.
    /// </summary>
    protected override void OnCheckNumericValue()
    {
      decimal newvalue = _decimalValue;
      int exp = Convert.ToInt32(Math.Pow(10, UsedDigits));
      // The size test keeps value * exp inside the decimal range; values too large for it skip
      // truncation but are still clamped. With no fraction digits, exp is 1 and nothing is
      // truncated.
      if (UsedDigits > 0 && Math.Abs(newvalue) < decimal.MaxValue / exp)
      {
        if (_decimalValue < 0)
        {
          newvalue = Math.Ceiling(_decimalValue * exp) / exp;
        }
        else
        {
          newvalue = Math.Floor(_decimalValue * exp) / exp;
        }
      }

      // Without AllowNegative the floor is 0, whatever MinimumValue says. Max runs before Min, so
      // if the minimum is above the maximum the result is the maximum.
      decimal minval = AllowNegative ? _minimumValue : 0.0m;
      newvalue = Math.Max(newvalue, minval);
      newvalue = Math.Min(newvalue, _maximumValue);

      if (_decimalValue != newvalue)
      {
        _decimalValue = newvalue;
        PELMETRADecimalTextBoxEventArgs myargs = new PELMETRADecimalTextBoxEventArgs(newvalue);
        OnDecimalValueChanged(myargs);
      }
    }

    /// <summary>
    /// Virtual, so derived boxes can add their own handling; the base raises the event only when
    /// handlers are attached.
    /// </summary>
    protected virtual void OnDecimalValueChanged(PELMETRADecimalTextBoxEventArgs e)
    {
      if (IsHookedDecimalValueChanged())
      {
        RaiseDecimalValueChanged(this, e);
      }
    }

    #endregion

    #region properties

    private decimal _minimumValue = decimal.MinValue;

    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [Category("PELMETRANumericTextBox")]
    public decimal MinimumValue
    {
      get { return _minimumValue; }
      set { _minimumValue = value; }
    }

    /// <summary>
    /// Designer convention: the property is written to designer code only when it differs from the
    /// virtual default, and Reset restores that default.
    /// </summary>
    private bool ShouldSerializeMinimumValue()
    {
      return _minimumValue != GetDefaultMinimumValue();
    }

    private void ResetMinimumValue()
    {
      _minimumValue = GetDefaultMinimumValue();
    }

    private decimal _maximumValue = decimal.MaxValue;

    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [Category("PELMETRANumericTextBox")]
    public decimal MaximumValue
    {
      get { return _maximumValue; }
      set { _maximumValue = value; }
    }

    private bool ShouldSerializeMaximumValue()
    {
      return _maximumValue != GetDefaultMaximumValue();
    }

    private void ResetMaximumValue()
    {
      _maximumValue = GetDefaultMaximumValue();
    }

    #endregion

    #region Set, Get methods

    /// <summary>
    /// Cache for UsedDigits, where -1 means not yet computed; each setter below resets it before
    /// RefreshValue, so the next check counts again.
    /// </summary>
    private int _digits = -1;

    protected internal void SetFormatString(string value)
    {
      _formatString = value;
      _digits = -1;
      RefreshValue();
    }

    protected internal void SetFormatSymbol(string value)
    {
      _formatSymbol = value;
      _digits = -1;
      RefreshValue();
    }

    protected internal void SetShowSymbol(bool value)
    {
      _showSymbol = value;
      _digits = -1;
      RefreshValue();
    }

    /// <summary>
    /// Counts digit characters after the point in the format string, so '0' places count and '#'
    /// places do not: "#,##0.00" gives 2, "#,##0.0#" gives 1, and a format without '.' gives 0.
    /// </summary>
    protected internal int UsedDigits
    {
      get
      {
        if (_digits == -1)
        {
          if (_formatString.Contains("."))
          {
            _digits = StringHelpers.RightFrom(_formatString, ".").Count(c => char.IsDigit(c));
          }
          else
          {
            _digits = 0;
          }
        }

        return _digits;
      }
    }

    #endregion

    #region PELMETRA methods

    private decimal _decimalValue;

    /// <summary>
    /// hidden to avoid side effects.
    /// uses PELMETRASetDecimalValue instead.
    /// <br></br>
    /// be careful when using DecimalValue!
    /// it doesnt refreshes other variables
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public decimal DecimalValue
    {
      get { return _decimalValue; }
      // Stores first and then checks, so OnCheckNumericValue compares against the value just
      // stored: DecimalValueChanged fires from here only when truncation or clamping changes it.
      // The text step runs only after that adjustment.
      set
      {
        _decimalValue = value;
        OnCheckNumericValue();
        OnSetTextAccordingToNumericValue();
      }
    }

    /// <summary>
    /// valuechanged compares the raw argument with the old value before the check, so a value
    /// clamped back to the old one still notifies: with a maximum of 5 and a value of 5, passing 7
    /// leaves 5 but sends the notification. ForcedNotification notifies even when the value is
    /// equal.
    /// </summary>
    public void PELMETRASetDecimalValue(decimal yValue, PELMETRANotificationEventType yEventType = PELMETRANotificationEventType.ControlValueChange)
    {
      bool valuechanged = _decimalValue != yValue;
      bool forced = (yEventType == PELMETRANotificationEventType.ForcedNotification);
      this.DecimalValue = yValue;
      if (valuechanged || forced)
      {
        OnPELMETRADataChangedNotification(yEventType);
      }
    }

    #endregion
  }
}
