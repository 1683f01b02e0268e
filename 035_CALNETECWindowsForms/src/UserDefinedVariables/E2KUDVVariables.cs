/*
 * Defines three numeric user-defined variables, for int, decimal and double values, built on the
 * same pattern. Each keeps its value as text in Value.Value, parses it back in GetValueTypeSafe,
 * and formats it with FormatString or a built-in pattern. When validating against MinValue and
 * MaxValue, each treats zero as the empty value. The default is held as a number, converted from
 * text by SetDefaultValue and rendered by GetDefaultValue. ReadFromXmlNode and WriteToXmlNode
 * persist each setting as an attribute, skipping those equal to a fresh instance.
 */
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using System;
using System.Xml;

namespace CALNETEC.Windows.Forms.UserDefinedVariables
{
  #region IntegerVariable
  /// <summary>
  /// Both bounds start at 0 and AllowEmpty starts false.
  /// </summary>
  [Serializable]
  public class E2KUDVIntegerVariable : E2KUDVVariableBase
  {
    private int _default = 0;
    private int _maxValue;
    private int _minValue;
    private string _formatString = "";
    /// <summary>
    /// Starts false, so a new integer variable rejects 0 in ValidateValue.
    /// </summary>
    private bool _allowEmpty;

    #region -- Internal Methods --

    protected override E2KUDVDataType GetDataType()
    {
      return E2KUDVDataType.Integer;
    }

    public override object GetValue()
    {
      return GetValueTypeSafe();
    }

    /// <summary>
    /// An empty format string gives the general int format. A format that throws is logged, and the
    /// method returns an empty string instead of failing.
    /// </summary>
    internal override string GetFormattedValue()
    {
      string s = ""; try
      {
        string f = _formatString;
        s = this.GetValueTypeSafe().ToString(f);
      }
      catch (Exception ex)
      {
        DebugLogE.WriteLine(
          "E2KUDVDefinitionBase.GetFormattedValue\r\n{0}",
          new ExceptionInfo(ex));
      }
      return s;
    }

    protected override string GetDefaultValue()
    {
      string f = _formatString;
      return _default.ToString(f);
    }

    public override bool HasDefaultValue()
    {
      return true;
    }

    /// <summary>
    /// Text that int.TryParse rejects, including empty or out-of-range text, resets the default to
    /// 0.
    /// </summary>
    public override void SetDefaultValue(string yDefault)
    {
      int result = 0;
      if (int.TryParse(yDefault, out result))
      {
        _default = result;
      }
      else
      {
        _default = 0;
      }
    }

    #endregion -- Internal Methods --

    #region -- Public Methods --

    public int GetValueTypeSafe()
    {
      return DataHelpers.ConvertToInt(Value.Value);
    }

    public void SetValueTypeSafe(int yInteger)
    {
      // Stored with the parameterless ToString, not with FormatString.
      Value.Value = yInteger.ToString();
    }

    /// <summary>
    /// Unparseable text stores 0 rather than leaving the old value in place.
    /// </summary>
    public bool SetValueTypeSafe(string yIntegerString)
    {
      bool result = false; int i;
      if (int.TryParse(yIntegerString, out i))
      {
        SetValueTypeSafe(i);
      }
      else
      {
        SetValueTypeSafe(0);
      }
      return result;
    }

    public override bool ValidateValue(CheckErrorListener yListener)
    {
      int i = GetValueTypeSafe();
      // 0 stands for empty, so it is never range-checked: with MinValue 5 and AllowEmpty true, 0
      // passes.
      if (i == 0)
      {
        if (!AllowEmpty)
        {
          yListener.AddError("Wert darf nicht leer(0) sein!");
        }
      }
      else
      {
        // Example with MinValue 1 and MaxValue 10: -3 fails the lower check and 12 fails the upper
        // one. Because the upper check needs MaxValue above MinValue, at most one of the two
        // errors is added.
        if (i < MinValue)
        {
          yListener.AddError("Wert nicht im Bereich [{0}-{1}]!",
            MinValue, MaxValue);
        }
        // The upper bound applies only when MaxValue is greater than MinValue; with both at their
        // initial 0, any positive value passes.
        if (MaxValue > MinValue && i > MaxValue)
        {
          yListener.AddError("Wert nicht im Bereich [{0}-{1}]!",
            MinValue, MaxValue);
        }
      }
      return base.ValidateValue(yListener);
    }

    public override bool ValidateDefinition(CheckErrorListener yListener)
    {
      // Inverted bounds are reported, but the default check still runs.
      if (MaxValue < MinValue)
      {
        yListener.AddError("Bis-Wert kleiner als Von-Wert!");
      }
      int baseValue = this.Default;
      // Unlike the currency and double variables, a default of 0 is also range-checked when
      // AllowEmpty is false. Example: MinValue 1, AllowEmpty false and Default 0 add the
      // lower-bound error.
      if (baseValue != 0 || !AllowEmpty)
      {
        if (baseValue < MinValue)
        {
          yListener.AddError("Default-Betrag kleiner als Von-Wert!");
        }
        if (MaxValue > MinValue && baseValue > MaxValue)
        {
          yListener.AddError("Default Betrag grösser als Bis-Wert!");
        }
      }
      return base.ValidateDefinition(yListener);
    }

    #endregion -- Public Methods --

    #region -- Public Properties --

    public int Default
    {
      get { return this._default; }
      set { this._default = value; }
    }

    public int MaxValue
    {
      get { return this._maxValue; }
      set { this._maxValue = value; }
    }

    public int MinValue
    {
      get { return this._minValue; }
      set { this._minValue = value; }
    }

    public string FormatString
    {
      get { return this._formatString; }
      set { this._formatString = value; }
    }

    public bool AllowEmpty
    {
      get { return this._allowEmpty; }
      set { this._allowEmpty = value; }
    }

    #endregion -- Public Properties --
    #region IXmlNodeRW Members

    /// <summary>
    /// A fresh instance supplies the value passed with each attribute name, so these match the
    /// field initializers.
    /// </summary>
    public override void ReadFromXmlNode(XmlNode yNode)
    {
      base.ReadFromXmlNode(yNode);
      E2KUDVIntegerVariable empty = new E2KUDVIntegerVariable();
      this._default = XmlHelper.GetAttributeValue("Default", empty._default, yNode);
      this._maxValue = XmlHelper.GetAttributeValue("MaxValue", empty._maxValue, yNode);
      this._minValue = XmlHelper.GetAttributeValue("MinValue", empty._minValue, yNode);
      this._formatString =
        XmlHelper.GetAttributeValue("FormatString", empty._formatString, yNode);
      this._allowEmpty = XmlHelper.GetAttributeValue("AllowEmpty", empty._allowEmpty, yNode);
    }

    /// <summary>
    /// Each attribute is written only when it differs from a fresh instance.
    /// </summary>
    public override void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
    {
      base.WriteToXmlNode(yNode, yDocument);
      E2KUDVIntegerVariable empty = new E2KUDVIntegerVariable();
      if (_default != empty._default)
      {
        XmlHelper.SetAttributeValue("Default", this._default, yNode, yDocument);
      }
      if (_maxValue != empty._maxValue)
      {
        XmlHelper.SetAttributeValue("MaxValue", this._maxValue, yNode, yDocument);
      }
      if (_minValue != empty._minValue)
      {
        XmlHelper.SetAttributeValue("MinValue", this._minValue, yNode, yDocument);
      }
      if (_formatString != empty._formatString)
      {
        XmlHelper.SetAttributeValue("FormatString", this._formatString, yNode, yDocument);
      }
      if (_allowEmpty != empty._allowEmpty)
      {
        XmlHelper.SetAttributeValue("AllowEmpty", this._allowEmpty, yNode, yDocument);
      }
    }

    #endregion IXmlNodeRW Members
  }
  #endregion IntegerVariable

  #region CurrencyVariable
  /// <summary>
  /// Same pattern as the integer variable, with decimal values and a fixed fallback format.
  /// </summary>
  [Serializable]
  public class E2KUDVCurrencyVariable : E2KUDVVariableBase
  {
    private decimal _default = decimal.Zero;
    private decimal _maxValue;
    private decimal _minValue;
    private string _formatString = "";
    /// <summary>
    /// Starts false, so zero is rejected until AllowEmpty is set.
    /// </summary>
    private bool _allowEmpty;

    #region -- Internal Methods --

    protected override E2KUDVDataType GetDataType()
    {
      return E2KUDVDataType.Currency;
    }

    public override object GetValue()
    {
      return GetValueTypeSafe();
    }

    /// <summary>
    /// An empty FormatString falls back to #,##0.00. For example, 1234.5 shows as 1,234.50 under
    /// comma grouping and a point decimal, while other cultures use their own symbols. A format
    /// that throws is logged and gives an empty string.
    /// </summary>
    internal override string GetFormattedValue()
    {
      string s = "";
      try
      {
        string f = _formatString;
        if (f == "")
        {
          f = "#,##0.00";
        }
        s = this.GetValueTypeSafe().ToString(f);
      }
      catch (Exception ex)
      {
        DebugLogE.WriteLine(
          "E2KUDVDefinitionBase.GetFormattedValue\r\n{0}",
          new ExceptionInfo(ex));
      }
      return s;
    }

    protected override string GetDefaultValue()
    {
      // Uses the same fallback pattern as GetFormattedValue, so the default and the value render
      // alike.
      string f = _formatString;
      if (f == "")
      {
        f = "#,##0.00";
      }
      return _default.ToString(f);
    }

    public override bool HasDefaultValue()
    {
      return true;
    }

    /// <summary>
    /// Parses with the current culture; text it rejects resets the default to zero.
    /// </summary>
    public override void SetDefaultValue(string yDefault)
    {
      decimal result = decimal.Zero;
      if (decimal.TryParse(yDefault, out result))
      {
        _default = result;
      }
      else
      {
        _default = decimal.Zero;
      }
    }

    #endregion -- Internal Methods --

    #region -- Public Methods --

    /// <summary>
    /// Empty or unparseable text reads as zero, which ValidateValue then treats as empty.
    /// </summary>
    public decimal GetValueTypeSafe()
    {
      decimal result;
      if (decimal.TryParse(this.Value.Value, out result))
      {
        return result;
      }
      return decimal.Zero;
    }

    /// <summary>
    /// The value is stored with the default ToString, not with the format string; GetValueTypeSafe
    /// must parse it back under the same culture or the value reads as 0.
    /// </summary>
    public void SetValueTypeSafe(decimal yDecimal)
    {
      Value.Value = yDecimal.ToString();
    }

    /// <summary>
    /// Rejected text stores zero.
    /// </summary>
    public bool SetValueTypeSafe(string yDecimalString)
    {
      bool result = false; decimal d = decimal.Zero;
      if (decimal.TryParse(yDecimalString, out d))
      {
        SetValueTypeSafe(d);
      }
      else
      {
        SetValueTypeSafe(decimal.Zero);
      }
      return result;
    }

    public override bool ValidateValue(CheckErrorListener yListener)
    {
      decimal dec = GetValueTypeSafe();
      // Zero is the empty value and skips the range check.
      if (dec == decimal.Zero)
      {
        if (!AllowEmpty)
        {
          yListener.AddError("Wert darf nicht leer(0.00) sein!");
        }
      }
      else
      {
        if (dec < MinValue)
        {
          yListener.AddError("Wert nicht im Bereich [{0}-{1}]!",
            MinValue, MaxValue);
        }
        // The upper bound applies only when MaxValue exceeds MinValue. Both start at zero, so by
        // default only negative values fail.
        if (MaxValue > MinValue && dec > MaxValue)
        {
          yListener.AddError("Wert nicht im Bereich [{0}-{1}]!",
            MinValue, MaxValue);
        }
      }
      return base.ValidateValue(yListener);
    }

    public override bool ValidateDefinition(CheckErrorListener yListener)
    {
      if (MaxValue < MinValue)
      {
        yListener.AddError("Bis-Wert kleiner als Von-Wert!");
      }
      decimal baseValue = Default;
      // Only a non-zero default is range-checked; AllowEmpty plays no part here.
      if (baseValue != decimal.Zero)
      {
        if (baseValue < MinValue)
        {
          yListener.AddError("Default-Betrag kleiner als Von-Wert!");
        }
        if (MaxValue > MinValue && baseValue > MaxValue)
        {
          yListener.AddError("Default Betrag grösser als Bis-Wert!");
        }
      }
      return base.ValidateDefinition(yListener);
    }

    #endregion -- Public Methods --

    #region -- Public Properties --

    public decimal Default
    {
      get { return this._default; }
      set { this._default = value; }
    }

    public decimal MaxValue
    {
      get { return this._maxValue; }
      set { this._maxValue = value; }
    }

    public decimal MinValue
    {
      get { return this._minValue; }
      set { this._minValue = value; }
    }

    public string FormatString
    {
      get { return this._formatString; }
      set { this._formatString = value; }
    }

    public bool AllowEmpty
    {
      get { return this._allowEmpty; }
      set { this._allowEmpty = value; }
    }

    #endregion -- Public Properties --
    #region IXmlNodeRW Members

    /// <summary>
    /// A fresh instance supplies the value passed with each attribute name, so these match the
    /// field initializers.
    /// </summary>
    public override void ReadFromXmlNode(XmlNode yNode)
    {
      base.ReadFromXmlNode(yNode);
      E2KUDVCurrencyVariable empty = new E2KUDVCurrencyVariable();
      this._default = XmlHelper.GetAttributeValue("Default", empty._default, yNode);
      this._maxValue = XmlHelper.GetAttributeValue("MaxValue", empty._maxValue, yNode);
      this._minValue = XmlHelper.GetAttributeValue("MinValue", empty._minValue, yNode);
      this._formatString =
        XmlHelper.GetAttributeValue("FormatString", empty._formatString, yNode);
      this._allowEmpty = XmlHelper.GetAttributeValue("AllowEmpty", empty._allowEmpty, yNode);
    }

    /// <summary>
    /// Each attribute is written only when it differs from a fresh instance, so zero bounds and an
    /// empty format leave no attribute.
    /// </summary>
    public override void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
    {
      base.WriteToXmlNode(yNode, yDocument);
      E2KUDVCurrencyVariable empty = new E2KUDVCurrencyVariable();
      if (_default != empty._default)
      {
        XmlHelper.SetAttributeValue("Default", this._default, yNode, yDocument);
      }
      if (_maxValue != empty._maxValue)
      {
        XmlHelper.SetAttributeValue("MaxValue", this._maxValue, yNode, yDocument);
      }
      if (_minValue != empty._minValue)
      {
        XmlHelper.SetAttributeValue("MinValue", this._minValue, yNode, yDocument);
      }
      if (_formatString != empty._formatString)
      {
        XmlHelper.SetAttributeValue("FormatString", this._formatString, yNode, yDocument);
      }
      if (_allowEmpty != empty._allowEmpty)
      {
        XmlHelper.SetAttributeValue("AllowEmpty", this._allowEmpty, yNode, yDocument);
      }
    }

    #endregion IXmlNodeRW Members
  }
  #endregion CurrencyVariable

  #region DoubleVariable
  /// <summary>
  /// Same pattern as the currency variable, but the fallback format takes its digit count from
  /// Decimals.
  /// </summary>
  [Serializable]
  public class E2KUDVDoubleVariable : E2KUDVVariableBase
  {
    private double _default;
    private double _maxValue;
    private double _minValue;
    /// <summary>
    /// Number of zero digits after the point in the fallback format, used when FormatString is
    /// empty.
    /// </summary>
    private int _decimals = 2;
    private string _formatString = "";
    private bool _allowEmpty;

    #region -- Internal Methods --

    protected override E2KUDVDataType GetDataType()
    {
      return E2KUDVDataType.Double;
    }

    public override object GetValue()
    {
      return GetValueTypeSafe();
    }

    /// <summary>
    /// With an empty FormatString the pattern is built from Decimals: 2 gives #,##0.00 and 3 gives
    /// #,##0.000.
    /// </summary>
    protected override string GetDefaultValue()
    {
      string f = _formatString;
      if (f == "")
      {
        f = "#,##0." + "".PadLeft(Decimals, '0');
      }
      return _default.ToString(f);
    }

    public override bool HasDefaultValue()
    {
      return true;
    }

    public override void SetDefaultValue(string yDefault)
    {
      double result = 0d;
      if (double.TryParse(yDefault, out result))
      {
        _default = result;
      }
      else
      {
        _default = 0d;
      }
    }

    /// <summary>
    /// Builds the same pattern as GetDefaultValue. Any exception, including PadLeft rejecting a
    /// negative Decimals, is caught and logged and yields an empty string.
    /// </summary>
    internal override string GetFormattedValue()
    {
      string s = "";
      try
      {
        string f = _formatString;
        if (f == "")
        {
          f = "#,##0." + "".PadLeft(Decimals, '0');
        }
        s = this.GetValueTypeSafe().ToString(f);
      }
      catch (Exception ex)
      {
        DebugLogE.WriteLine(
          "E2KUDVDefinitionBase.GetFormattedValue\r\n{0}",
          new ExceptionInfo(ex));
      }
      return s;
    }

    #endregion -- Internal Methods --

    #region -- Public Methods --

    /// <summary>
    /// Parses with the current culture; empty or unparseable text reads as 0.
    /// </summary>
    public double GetValueTypeSafe()
    {
      double result;
      if (double.TryParse(this.Value.Value, out result))
      {
        return result;
      }
      return 0d;
    }

    /// <summary>
    /// As in the currency field, the value is stored with the default ToString, not with the
    /// format string.
    /// </summary>
    public void SetValueTypeSafe(double yDouble)
    {
      Value.Value = yDouble.ToString();
    }

    /// <summary>
    /// Rejected text stores 0.
    /// </summary>
    public bool SetValueTypeSafe(string yDoubleString)
    {
      bool result = false; double d = 0d;
      if (double.TryParse(yDoubleString, out d))
      {
        SetValueTypeSafe(d);
      }
      else
      {
        SetValueTypeSafe(0d);
      }
      return result;
    }

    public override bool ValidateValue(CheckErrorListener yListener)
    {
      double dbl = GetValueTypeSafe();
      // Compares exactly with 0d: 0 and negative zero count as empty, while a tiny value such as
      // 0.0001 is range-checked.
      if (dbl == 0d)
      {
        if (!AllowEmpty)
        {
          yListener.AddError("Wert darf nicht leer(0.00) sein!");
        }
      }
      else
      {
        if (dbl < MinValue)
        {
          yListener.AddError("Wert nicht im Bereich [{0}-{1}]!",
            MinValue, MaxValue);
        }
        // The upper check runs only when MaxValue > MinValue, as in the other numeric variables.
        if (MaxValue > MinValue && dbl > MaxValue)
        {
          yListener.AddError("Wert nicht im Bereich [{0}-{1}]!",
            MinValue, MaxValue);
        }
      }
      return base.ValidateValue(yListener);
    }

    public override bool ValidateDefinition(CheckErrorListener yListener)
    {
      if (MaxValue < MinValue)
      {
        yListener.AddError("Bis-Wert kleiner als Von-Wert!");
      }
      double baseValue = this.Default;
      // Only a non-zero default is range-checked, regardless of AllowEmpty.
      if (baseValue != 0d)
      {
        if (baseValue < MinValue)
        {
          yListener.AddError("Default-Betrag kleiner als Von-Wert!");
        }
        if (MaxValue > MinValue && baseValue > MaxValue)
        {
          yListener.AddError("Default Betrag grösser als Bis-Wert!");
        }
      }
      return base.ValidateDefinition(yListener);
    }

    #endregion -- Public Methods --

    #region -- Public Properties --

    public double Default
    {
      get { return this._default; }
      set { this._default = value; }
    }

    public double MaxValue
    {
      get { return this._maxValue; }
      set { this._maxValue = value; }
    }

    public double MinValue
    {
      get { return this._minValue; }
      set { this._minValue = value; }
    }

    public int Decimals
    {
      get { return this._decimals; }
      set { this._decimals = value; }
    }

    public string FormatString
    {
      get { return this._formatString; }
      set { this._formatString = value; }
    }

    public bool AllowEmpty
    {
      get { return this._allowEmpty; }
      set { this._allowEmpty = value; }
    }

    #endregion -- Public Properties --
    #region IXmlNodeRW Members

    /// <summary>
    /// A fresh instance supplies the value passed with each attribute name; Decimals falls in line
    /// with its initializer of 2.
    /// </summary>
    public override void ReadFromXmlNode(XmlNode yNode)
    {
      base.ReadFromXmlNode(yNode);
      E2KUDVDoubleVariable empty = new E2KUDVDoubleVariable();
      this._default = XmlHelper.GetAttributeValue("Default", empty._default, yNode);
      this._maxValue = XmlHelper.GetAttributeValue("MaxValue", empty._maxValue, yNode);
      this._minValue = XmlHelper.GetAttributeValue("MinValue", empty._minValue, yNode);
      this._decimals = XmlHelper.GetAttributeValue("Decimals", empty._decimals, yNode);
      this._formatString =
        XmlHelper.GetAttributeValue("FormatString", empty._formatString, yNode);
      this._allowEmpty = XmlHelper.GetAttributeValue("AllowEmpty", empty._allowEmpty, yNode);
    }

    /// <summary>
    /// Each attribute is written only when it differs from a fresh instance, so Decimals is skipped
    /// while it stays 2.
    /// </summary>
    public override void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
    {
      base.WriteToXmlNode(yNode, yDocument);
      E2KUDVDoubleVariable empty = new E2KUDVDoubleVariable();
      if (_default != empty._default)
      {
        XmlHelper.SetAttributeValue("Default", this._default, yNode, yDocument);
      }
      if (_maxValue != empty._maxValue)
      {
        XmlHelper.SetAttributeValue("MaxValue", this._maxValue, yNode, yDocument);
      }
      if (_minValue != empty._minValue)
      {
        XmlHelper.SetAttributeValue("MinValue", this._minValue, yNode, yDocument);
      }
      if (_decimals != empty._decimals)
      {
        XmlHelper.SetAttributeValue("Decimals", this._decimals, yNode, yDocument);
      }
      if (_formatString != empty._formatString)
      {
        XmlHelper.SetAttributeValue("FormatString", this._formatString, yNode, yDocument);
      }
      if (_allowEmpty != empty._allowEmpty)
      {
        XmlHelper.SetAttributeValue("AllowEmpty", this._allowEmpty, yNode, yDocument);
      }
    }

    #endregion IXmlNodeRW Members
  }
  #endregion DoubleVariable
}
