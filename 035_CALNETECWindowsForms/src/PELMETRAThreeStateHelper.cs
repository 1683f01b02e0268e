using System.Windows.Forms;
using CALNETEC.Common;

namespace CALNETEC.Windows.Forms;

/// <summary>
/// Class for getting/setting Method-extensions for the class <see cref="CheckBox"/>.
/// Provides support for setting the CheckStates 
/// <see cref="CheckState.Unchecked"/> 
/// , <see cref="CheckState.Checked"/>
/// and <see cref="CheckState.Indeterminate"/> respectively
/// <see cref="ThreeState.No"/> 
/// , <see cref="ThreeState.Yes"/>
/// and <see cref="ThreeState.Undefined"/>.
/// <see cref="PELMETRAGetThreeState(CheckBox)"/>
/// <see cref="PELMETRAGetXMLBoolean(CheckBox)"/>
/// <see cref="PELMETRASetThreeState(CheckBox,ThreeState)"/>
/// <see cref="PELMETRASetXMLBoolean(System.Windows.Forms.CheckBox,CALNETEC.Common.XMLBoolean)"/>
/// <see cref="ThreeState"/>
/// <see cref="XMLBoolean"/>
/// <see cref="PELMETRAThreeStateHelper.GetCheckState(XMLBoolean)"/>
/// <see cref="PELMETRAThreeStateHelper.GetCheckState(ThreeState)"/>
/// <see cref="PELMETRAThreeStateHelper.GetXMLBoolean(CheckState)"/>
/// <see cref="PELMETRAThreeStateHelper.GetXMLBoolean(ThreeState)"/>
/// <see cref="PELMETRAThreeStateHelper.GetThreeState(CheckState)"/>
/// <see cref="PELMETRAThreeStateHelper.GetThreeState(XMLBoolean)"/>
/// </summary>  
public static class PELMETRAThreeStateHelper
{
  /// <summary>
  /// Returns the ThreeState value from the given CheckBox.
  /// The HELPER routines for conversion are:
  /// <see cref="PELMETRAThreeStateHelper.GetThreeState(CheckState)"></see>
  /// <see cref="PELMETRAThreeStateHelper.PELMETRAGetThreeState(CheckBox)"></see>
  /// </summary>
  public static ThreeState PELMETRAGetThreeState(this CheckBox cb)
  {
    // Indeterminate and any undefined CheckState value both map to ThreeState.Undefined.
    return GetThreeState(cb.CheckState);
  }

  /// <summary>
  /// Returns the XMLBoolean value from the given CheckBox.
  /// The HELPER routines for conversion are:
  /// <see cref="PELMETRAThreeStateHelper.GetXMLBoolean(CheckState)"></see>
  /// <see cref="PELMETRAThreeStateHelper.PELMETRAGetXMLBoolean(CheckBox)"></see>
  /// </summary>
  public static XMLBoolean PELMETRAGetXMLBoolean(this CheckBox cb)
  {
    return GetXMLBoolean(cb.CheckState);
  }

  #region public static void PELMETRASetThreeState(this CheckBox cb, ThreeState b), PELMETRASetXMLBoolean()

  /// <summary>
  /// Sets the checked state of the checkbox of the value
  /// of the given ThreeState value.
  /// The HELPER routines for conversion are:
  /// <see cref="PELMETRAThreeStateHelper.GetCheckState(ThreeState)"></see>
  /// <see cref="PELMETRAThreeStateHelper.PELMETRASetThreeState(CheckBox,ThreeState)"></see>
  /// </summary>
  public static void PELMETRASetThreeState(this CheckBox cb, ThreeState t)
  {
    // An Indeterminate result is assigned even when the CheckBox has ThreeState off.
    cb.CheckState = GetCheckState(t);
  }

  /// <summary>
  /// Sets the checked state of the checkbox of the value
  /// of the given XMLBoolean value.
  /// The HELPER routines for conversion are:
  /// <see cref="PELMETRAThreeStateHelper.GetCheckState(XMLBoolean)"></see>
  /// <see cref="PELMETRAThreeStateHelper.PELMETRASetXMLBoolean(CheckBox,XMLBoolean)"></see>
  /// </summary>
  public static void PELMETRASetXMLBoolean(this CheckBox cb, XMLBoolean xml)
  {
    cb.CheckState = GetCheckState(xml);
  }
  #endregion

  /// <summary>
  /// Returns the CheckState of the given ThreeState value.
  /// </summary>
  public static System.Windows.Forms.CheckState PELMETRAToCheckState(this ThreeState yThreeState)
  {
    return GetCheckState(yThreeState);
  }

  /// <summary>
  /// Returns the ThreeState value of the given checkstate-flags.
  /// <see cref="PELMETRAThreeStateHelper.GetThreeState(CheckState)"></see>
  /// <see cref="PELMETRAThreeStateHelper.PELMETRAGetThreeState(CheckBox)"></see>
  /// </summary>
  public static ThreeState PELMETRAToThreeState(this System.Windows.Forms.CheckState yCheckState)
  {
    return GetThreeState(yCheckState);
  }

  /// <summary>
  /// Gets a CheckState value representing the given ThreeState value.
  /// </summary>
  public static System.Windows.Forms.CheckState GetCheckState(ThreeState yThreeState)
  {
    // Only Checked and Unchecked are mapped explicitly. Every other value, including undefined
    // enum values, becomes Indeterminate.
    switch (yThreeState)
    {
      case ThreeState.Yes:
        return System.Windows.Forms.CheckState.Checked;
      case ThreeState.No:
        return System.Windows.Forms.CheckState.Unchecked;
      default:
        return System.Windows.Forms.CheckState.Indeterminate;
    }
  }

  /// <summary>
  /// Gets a CheckState value representing the given XMLBoolean value.
  /// </summary>
  public static System.Windows.Forms.CheckState GetCheckState(XMLBoolean yXMLBoolean)
  {
    // Yes and No map directly. Any other XMLBoolean becomes Indeterminate.
    switch (yXMLBoolean)
    {
      case XMLBoolean.Yes:
        return System.Windows.Forms.CheckState.Checked;
      case XMLBoolean.No:
        return System.Windows.Forms.CheckState.Unchecked;
      default:
        return System.Windows.Forms.CheckState.Indeterminate;
    }
  }

  /// <summary>
  /// Returns the ThreeState value of the given checkstate-flags.
  /// </summary>
  public static ThreeState GetThreeState(System.Windows.Forms.CheckState yCheckState)
  {
    // The default branch catches Indeterminate and out-of-range values alike.
    switch (yCheckState)
    {
      case System.Windows.Forms.CheckState.Checked:
        return ThreeState.Yes;
      case System.Windows.Forms.CheckState.Unchecked:
        return ThreeState.No;
      default:
        return ThreeState.Undefined;
    }
  }

  /// <summary>
  /// Returns the ThreeState value of the given XMLBoolean value.
  /// </summary>
  public static ThreeState GetThreeState(XMLBoolean yXMLBoolean)
  {
    // Same mapping as the CheckState version, so converting through either route gives the same
    // ThreeState.
    switch (yXMLBoolean)
    {
      case XMLBoolean.Yes:
        return ThreeState.Yes;
      case XMLBoolean.No:
        return ThreeState.No;
      default:
        return ThreeState.Undefined;
    }
  }

  /// <summary>
  /// Returns the XMLBoolean value of the given checkstate-flags.
  /// </summary>
  public static XMLBoolean GetXMLBoolean(System.Windows.Forms.CheckState yCheckState)
  {
    // Checked and Unchecked round-trip through GetCheckState(XMLBoolean) unchanged. Everything
    // else becomes Indeterminate.
    switch (yCheckState)
    {
      case System.Windows.Forms.CheckState.Checked:
        return XMLBoolean.Yes;
      case System.Windows.Forms.CheckState.Unchecked:
        return XMLBoolean.No;
      default:
        return XMLBoolean.Indeterminate;
    }
  }

  /// <summary>
  /// Returns the XMLBoolean value of the given ThreeState value.
  /// </summary>
  public static XMLBoolean GetXMLBoolean(ThreeState yThreeState)
  {
    // Mirror of GetThreeState(XMLBoolean), so Checked, Unchecked and Indeterminate round-trip.
    switch (yThreeState)
    {
      case ThreeState.Yes:
        return XMLBoolean.Yes;
      case ThreeState.No:
        return XMLBoolean.No;
      default:
        return XMLBoolean.Indeterminate;
    }
  }
}
