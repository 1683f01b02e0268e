/*
 * Holds a user-defined variable whose value is a list of names picked from the Elements of its
 * selection base. The list is kept as one string in Value.Value and is split or joined through
 * PELMETRAXmlHelper. GetFormattedValue renders that string for display with a comma.
 * GetDocumentValue maps each picked name to its element text and joins the results with the
 * separator chosen by the document separator type. ValidateValue and ValidateDefinition add one
 * error per broken rule to the listener, then defer to the base, and ReadFromXmlNode and
 * WriteToXmlNode persist only the settings that differ from a fresh instance.
 */
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;

namespace CALNETEC.Windows.Forms.UserDefinedVariables
{
  #region MultiSelectionVariable
  [Serializable]
  public class E2KUDVMultiSelectionVariable : E2KUDVSelectionVariableBase
  {
    /// <summary>
    /// Separator used by GetFormattedValue; no member in this class assigns it, so display always
    /// joins with a comma.
    /// </summary>
    private string _sepDisplay = ",";
    /// <summary>
    /// Chooses the separator that GetDocumentValue puts between items; GetSepDocument holds the
    /// mapping.
    /// </summary>
    private PELMETRASpecialChars _sepDocumentTyp =
      PELMETRASpecialChars.Paragraph;
    /// <summary>
    /// Read only by GetSepDocument, for the Other type or any enum value its switch does not list;
    /// SetSepDocument clears it for every other type.
    /// </summary>
    private string _sepDocumentOther = "";
    private string _default = "";
    /// <summary>
    /// When false, an empty selection is an error in both ValidateValue and ValidateDefinition.
    /// </summary>
    private bool _allowEmpty = true;

    #region Internal Methods

    protected override E2KUDVDataType GetDataType()
    {
      return E2KUDVDataType.MultiSelection;
    }

    #endregion Internal Methods

    #region Public Methods

    /// <summary>
    /// Returns the raw joined string, not the split array that GetValueTypeSafe gives.
    /// </summary>
    public override object GetValue()
    {
      return Value.Value;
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

    /// <summary>
    /// Splits the stored string into the selected names with the same helper class whose
    /// GetListString is used by SetValueTypeSafe and SetDefault to join them.
    /// </summary>
    public string[] GetValueTypeSafe()
    {
      return PELMETRAXmlHelper.SplitListString(Value.Value);
    }

    public void SetValueTypeSafe(string[] yStrings)
    {
      Value.Value = PELMETRAXmlHelper.GetListString(yStrings);
    }

    internal override string GetFormattedValue()
    {
      // Each ¶ in the stored string becomes _sepDisplay, so a stored A¶B shows as A,B.
      return Value.Value.Replace("¶", _sepDisplay);
    }

    /// <summary>
    /// Output follows the order of Elements, not the order of the selection, and each element is
    /// emitted once however often its name is selected. Example with the Paragraph separator:
    /// elements A=Alpha, B=(no text), C=Gamma and selection C,B give B, CRLF, Gamma. A is skipped
    /// because it is not selected, and B falls back to its name.
    /// </summary>
    public override string GetDocumentValue()
    {
      StringBuilder builder = new StringBuilder();
      List<string> stringList = new List<string>(GetValueTypeSafe());
      if (stringList.Count > 0)
      {
        foreach (PELMETRANameValuePair element in Elements)
        {
          if (stringList.Contains(element.Name))
          {
            // The separator goes before every item but the first, so no leading or trailing
            // separator appears.
            if (builder.Length != 0)
            {
              builder.Append(GetSepDocument());
            }
            if (element.Value != "")
            {
              builder.Append(element.Value);
            }
            else
            {
              builder.Append(element.Name);
            }
          }
        }
      }
      return builder.ToString();
    }

    public override bool ValidateValue(CheckErrorListener yListener)
    {
      String[] s = GetValueTypeSafe();
      // An empty selection is an error only when AllowEmpty is false; a non-empty one is checked
      // name by name.
      if (s.Length == 0)
      {
        if (!AllowEmpty)
        {
          yListener.AddError("Auswahl darf nicht leer sein!");
        }
      }
      else
      {
        foreach (string s2 in s)
        {
          // One error is added for each selected name missing from Elements, so two unknown names
          // give two errors.
          if (!Elements.Names.Contains(s2))
          {
            yListener.AddError("Auswahl muss ein Element von '{0}' sein!",
              new object[]
              {
                CommaSeparated.GetList(Elements.Names)
              });
          }
        }
      }
      // The return value comes from the base check.
      return base.ValidateValue(yListener);
    }

    public override bool ValidateDefinition(CheckErrorListener yListener)
    {
      // When the default holds a tag name, the list and default checks are skipped and only the
      // base runs.
      if (!DefaultContainsTagName)
      {
        if (Elements.Count == 0)
        {
          yListener.AddError("Keine Auswahl-Liste angegeben!");
        }
        // The default selection checked here is read from Value through GetValueTypeSafe, not from
        // _default.
        string[] defaults = GetValueTypeSafe();
        if (defaults.Length == 0)
        {
          if (!AllowEmpty)
          {
            yListener.AddError("Default-Auswahl darf nicht leer sein!");
          }
        }
        else
        {
          foreach (string defaultValue in defaults)
          {
            if (!Elements.Names.Contains(defaultValue))
            {
              yListener.AddError(
                "Default-Auswahl muss ein Element von '{0}' sein!",
                CommaSeparated.GetList(Elements.Names));
            }
          }
        }
      }
      return base.ValidateDefinition(yListener);
    }

    public bool AllowEmpty
    {
      get { return _allowEmpty; }
      set { _allowEmpty = value; }
    }

    public void SetDefault(string[] yStrings)
    {
      // _default is set before RefreshFromDefaultValue runs, so that call sees the new joined
      // list.
      _default = PELMETRAXmlHelper.GetListString(yStrings);
      RefreshFromDefaultValue();
    }

    /// <summary>
    /// Paragraph gives CRLF, NewLine gives LF, Tab gives a tab and Blank gives a space; Other and
    /// any unlisted value give _sepDocumentOther.
    /// </summary>
    public string GetSepDocument()
    {
      switch (_sepDocumentTyp)
      {
        case PELMETRASpecialChars.Paragraph:
          return "\r\n";

        case PELMETRASpecialChars.NewLine:
          return "\n";

        case PELMETRASpecialChars.Tab:
          return "\t";

        case PELMETRASpecialChars.Blank:
          return " ";

        default:
          return _sepDocumentOther;
      }
    }

    /// <summary>
    /// yOther is kept only for Other; any other type clears the custom text so a stale value does
    /// not linger.
    /// </summary>
    public void SetSepDocument(PELMETRASpecialChars yTyp, string yOther = "")
    {
      this._sepDocumentTyp = yTyp;
      if (yTyp != PELMETRASpecialChars.Other)
      {
        this._sepDocumentOther = "";
      }
      else
      {
        this._sepDocumentOther = yOther;
      }
    }

    #endregion Public Methods

    #region IXmlNodeRW Members

    /// <summary>
    /// A fresh instance supplies the value passed with each attribute name, so these match the
    /// field initializers. SepDocumentOther is read only when the type is Other; otherwise the
    /// field keeps its current value.
    /// </summary>
    public override void ReadFromXmlNode(XmlNode yNode)
    {
      base.ReadFromXmlNode(yNode);
      E2KUDVMultiSelectionVariable empty =
        new E2KUDVMultiSelectionVariable();
      this._allowEmpty = XmlHelper.GetAttributeValue("AllowEmpty", empty._allowEmpty, yNode);
      this._default = XmlHelper.GetAttributeValue("Default", empty._default, yNode);
      _sepDocumentTyp = PELMETRAXmlHelper.GetEnum<PELMETRASpecialChars>(
        "SepDocumentTyp", empty._sepDocumentTyp, yNode);
      if (_sepDocumentTyp == PELMETRASpecialChars.Other)
      {
        _sepDocumentOther = XmlHelper.GetAttributeValue("SepDocumentOther",
          empty._sepDocumentOther, yNode);
      }
    }

    /// <summary>
    /// An attribute is written only when it differs from a fresh instance, so unchanged settings
    /// leave no attribute. SepDocumentOther is written only with the Other type, which always
    /// differs from the Paragraph initializer.
    /// </summary>
    public override void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
    {
      base.WriteToXmlNode(yNode, yDocument);
      E2KUDVMultiSelectionVariable empty =
        new E2KUDVMultiSelectionVariable();
      if (_allowEmpty != empty._allowEmpty)
      {
        XmlHelper.SetAttributeValue("AllowEmpty", _allowEmpty, yNode, yDocument);
      }
      if (_default != empty._default)
      {
        XmlHelper.SetAttributeValue("Default", _default, yNode, yDocument);
      }
      if (_sepDocumentTyp != empty._sepDocumentTyp)
      {
        PELMETRAXmlHelper.SetEnum<PELMETRASpecialChars>(
          "SepDocumentTyp", _sepDocumentTyp, yNode, yDocument);
        if (_sepDocumentTyp == PELMETRASpecialChars.Other)
        {
          XmlHelper.SetAttributeValue("SepDocumentOther", _sepDocumentOther, yNode, yDocument);
        }
      }
    }

    #endregion IXmlNodeRW Members

    public string SepDisplay
    {
      get { return _sepDisplay; }
    }

    public string SepDocumentOther
    {
      get { return _sepDocumentOther; }
    }

    public PELMETRASpecialChars SepDocumentTyp
    {
      get { return _sepDocumentTyp; }
    }
  }
  #endregion MultiSelectionVariable
}
