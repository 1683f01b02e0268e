/*
 * Holds a user-defined variable whose value is a single string, normally one of the names in
 * Elements, or any text when AllowFreeText is set. The value lives in Value.Value and can be set
 * directly or by position; ZeroBased decides whether positions count from 0 or 1. GetDocumentValue
 * swaps the chosen name for its element text. The two validators check membership, emptiness and
 * the MinLength and MaxLength bounds before deferring to the base. The six settings are persisted
 * as XML attributes only when they differ from a fresh instance.
 */
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace CALNETEC.Windows.Forms.UserDefinedVariables
{
  #region SingleSelectionVariable
  [Serializable]
  public class E2KUDVSingleSelectionVariable : E2KUDVSelectionVariableBase
  {
    /// <summary>
    /// 0 means no upper limit, because every MaxLength check first requires MaxLength &gt; 0 and
    /// MaxLength &gt;= MinLength.
    /// </summary>
    private int _maxLength = 0;
    private int _minLength = 0;
    private string _default = "";
    private bool _allowEmpty = true;
    private bool _allowFreeText = false;
    /// <summary>
    /// When false, SetValueTypeSafe(int) treats its argument as 1-based.
    /// </summary>
    private bool _zeroBased = false;

    #region -- Internal Methods --

    protected override E2KUDVDataType GetDataType()
    {
      return E2KUDVDataType.SingleSelection;
    }

    #endregion -- Internal Methods --

    #region -- Public Methods --

    public override object GetValue()
    {
      // Returns the stored string unchanged, boxed as object.
      return GetValueTypeSafe();
    }

    protected override string GetDefaultValue()
    {
      return _default;
    }

    public override bool HasDefaultValue()
    {
      return true;
    }

    public override void SetDefaultValue(string yDefault)
    {
      _default = yDefault;
    }

    public string GetValueTypeSafe()
    {
      return Value.Value;
    }

    public void SetValueTypeSafe(string yString)
    {
      Value.Value = yString;
    }

    /// <summary>
    /// Example with ZeroBased false and names X, Y, Z: index 1 becomes 0 and selects X, and index 3
    /// selects Z. Indexes 0 and 4 fall outside the range and leave Value unchanged, with no error.
    /// </summary>
    public void SetValueTypeSafe(int yIndex)
    {
      if (!_zeroBased)
      {
        yIndex--;
      }
      if (yIndex >= 0 && yIndex < Elements.Count)
      {
        // GetElementNames(false) adds no blank entry, so positions line up with Elements.
        Value.Value = GetElementNames(false)[yIndex];
      }
    }

    /// <summary>
    /// Starts from the formatted value and replaces it with the text of the first element whose
    /// name matches and whose text is not empty. Free text, or a name without text, is returned as
    /// is.
    /// </summary>
    public override string GetDocumentValue()
    {
      string value = GetFormattedValue();
      foreach (PELMETRANameValuePair e in Elements)
      {
        if (value == e.Name && e.Value != "")
        {
          value = e.Value;
          break;
        }
      }
      return value;
    }

    public override bool ValidateValue(CheckErrorListener yListener)
    {
      string s = GetValueTypeSafe();
      // A blank value skips the membership check, and so does any value when free text is allowed.
      if (!StringHelpers.IsNullOrEmptyTrimmed(s) &&
        !AllowFreeText && !Elements.Names.Contains(s))
      {
        yListener.AddError("Auswahl muss ein Element von '{0}' sein!",
          CommaSeparated.GetList(Elements.Names));
      }
      if (StringHelpers.IsNullOrEmptyTrimmed(s))
      {
        if (!AllowEmpty)
        {
          yListener.AddError("Text darf nicht leer sein!");
        }
      }
      else
      {
        // Lengths are measured on the untrimmed string. Example with MinLength 2 and MaxLength 5:
        // a gets the too-short error, abcdef gets the too-long error, and abc passes.
        if (s.Length < MinLength)
        {
          yListener.AddError("Text muss mindestens {0} Zeichen lang sein!",
            MinLength);
        }
        // When MaxLength is 0 or below MinLength, no upper bound is enforced; ValidateDefinition
        // reports the inverted case.
        if (MaxLength > 0 && MaxLength >= MinLength &&
          s.Length > MaxLength)
        {
          yListener.AddError("Text darf maximal {0} Zeichen lang sein!",
            MaxLength);
        }
      }
      return base.ValidateValue(yListener);
    }

    public override bool ValidateDefinition(CheckErrorListener yListener)
    {
      // A default holding a tag name skips every check here and leaves only the base check.
      if (!DefaultContainsTagName)
      {
        if (MaxLength > 0 && MaxLength < MinLength)
        {
          yListener.AddError("Bis-Länge kleiner als Von-Länge!");
        }
        // Each element name must itself meet the length bounds, with one error per name and per
        // bound broken.
        foreach (string s in Elements.Names)
        {
          if (s.Length < MinLength)
          {
            yListener.AddError(
              "Auswahliste: '{0}' muss mindestens {1} Zeichen lang sein!",
              s, MinLength);
          }
          if (MaxLength > 0 && MaxLength >= MinLength &&
            s.Length > MaxLength)
          {
            yListener.AddError(
              "Auswahliste: '{0}' darf maximal {1} Zeichen lang sein!",
              s, MaxLength);
          }
        }
        // An empty Elements list is accepted only when both free text and empty values are
        // allowed.
        if (!AllowFreeText || !AllowEmpty)
        {
          if(Elements.Count == 0)
          {
            yListener.AddError("Keine Auswahl-Liste angegeben!");
          }
        }
        // As in the value check, the default is read from Value through GetValueTypeSafe rather
        // than from _default.
        string defaultValue = GetValueTypeSafe();
        if (StringHelpers.IsNullOrEmptyTrimmed(defaultValue))
        {
          if (!AllowEmpty)
          {
            yListener.AddError("Default-Auswahl darf nicht leer sein!");
          }
        }
        else
        {
          if (!AllowFreeText && !Elements.Names.Contains(defaultValue))
          {
            yListener.AddError("Default-Auswahl muss ein Element von '{0}' sein!",
              CommaSeparated.GetList(Elements.Names));
          }
          if (defaultValue.Length < MinLength)
          {
            yListener.AddError("Default-Text muss mindestens {0} Zeichen lang sein!",
              MinLength);
          }
          if (MaxLength > 0 && MaxLength >= MinLength &&
            defaultValue.Length > MaxLength)
          {
            yListener.AddError("Default-Text darf maximal {0} Zeichen lang sein!",
              MaxLength);
          }
        }
      }
      return base.ValidateDefinition(yListener);
    }

    /// <summary>
    /// Returns a new array, so callers can change it without touching Elements. A blank at index 0
    /// shifts every position by one.
    /// </summary>
    public string[] GetElementNames(bool yAddBlank)
    {
      List<string> names = new List<string>(Elements.Names.ToArray());
      if (yAddBlank)
      {
        names.Insert(0, "");
      }
      return names.ToArray();
    }

    #endregion -- Public Methods --

    #region -- Public Properties --

    public string Default
    {
      get { return this._default; }
      set { this._default = value; }
    }

    public int MaxLength
    {
      get { return this._maxLength; }
      set { this._maxLength = value; }
    }

    public int MinLength
    {
      get { return this._minLength; }
      set { this._minLength = value; }
    }

    public bool AllowEmpty
    {
      get { return this._allowEmpty; }
      set { this._allowEmpty = value; }
    }

    public bool AllowFreeText
    {
      get { return this._allowFreeText; }
      set { this._allowFreeText = value; }
    }

    public bool ZeroBased
    {
      get { return this._zeroBased; }
      set { this._zeroBased = value; }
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
      E2KUDVSingleSelectionVariable empty =
        new E2KUDVSingleSelectionVariable();
      this._default = XmlHelper.GetAttributeValue("Default", empty._default, yNode);
      this._maxLength = XmlHelper.GetAttributeValue("MaxLength", empty._maxLength, yNode);
      this._minLength = XmlHelper.GetAttributeValue("MinLength", empty._minLength, yNode);
      this._allowEmpty = XmlHelper.GetAttributeValue("AllowEmpty", empty._allowEmpty, yNode);
      this._allowFreeText = XmlHelper.GetAttributeValue("AllowFreeText", empty._allowFreeText, yNode);
      this._zeroBased = XmlHelper.GetAttributeValue("ZeroBased", empty._zeroBased, yNode);
    }

    /// <summary>
    /// Each attribute is written only when it differs from a fresh instance, so initializer values
    /// leave no attribute behind.
    /// </summary>
    public override void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
    {
      base.WriteToXmlNode(yNode, yDocument);
      E2KUDVSingleSelectionVariable empty =
        new E2KUDVSingleSelectionVariable();
      if (_default != empty._default)
      {
        XmlHelper.SetAttributeValue("Default", this._default, yNode, yDocument);
      }
      if (_maxLength != empty._maxLength)
      {
        XmlHelper.SetAttributeValue("MaxLength", this._maxLength, yNode, yDocument);
      }
      if (_minLength != empty._minLength)
      {
        XmlHelper.SetAttributeValue("MinLength", this._minLength, yNode, yDocument);
      }
      if (_allowEmpty != empty._allowEmpty)
      {
        XmlHelper.SetAttributeValue("AllowEmpty", this._allowEmpty, yNode, yDocument);
      }
      if (_allowFreeText != empty._allowFreeText)
      {
        XmlHelper.SetAttributeValue("AllowFreeText", _allowFreeText, yNode, yDocument);
      }
      if (_zeroBased != empty._zeroBased)
      {
        XmlHelper.SetAttributeValue("ZeroBased", _zeroBased, yNode, yDocument);
      }
    }

    #endregion IXmlNodeRW Members
  }
  #endregion SingleSelectionVariable
}
