/*
 * Lists installed font families that offer a regular style and applies a chosen name to the
 * selected text in the rich text box of the parent label strip. The list is built lazily on the
 * first read of PossibleFontNames, or replaced by SetFontNames, and it is loaded into Items by the
 * constructor only in run mode. A committed selection or leaving the text field applies the
 * trimmed text as the font name, but only when text is selected and the name is not empty.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using CALNETEC.Windows.Forms.TextBoxes;
using CALNETEC.Windows.Forms.DropDowns;

using System.Drawing;

namespace CALNETEC.Windows.Forms.RTFTextBoxes
{
  /// <summary>
  /// Summary description for E2KRTFBoxFontNameDropDown.
  /// </summary>
  public class E2KRTFBoxFontNameDropDown : PELMETRADropDownBoxComboBox
  {
    private List<string> _possibleFontNames;

    /// <summary>
    /// Families without a regular style are left out, and the order follows FontFamily.Families.
    /// </summary>
    public static string[] GetListWindowsFontNames()
    {
      List<string> vNameList = new List<string>();

      foreach (FontFamily vFontFamily in FontFamily.Families)
      {
        if (vFontFamily.IsStyleAvailable(FontStyle.Regular))
          vNameList.Add(vFontFamily.Name);
      }

      return vNameList.ToArray();
    }

    /// <summary>
    /// Checks only the direct parent, unlike the bullet drop-down's ancestor walk, and is null when
    /// that parent is not an E2KRTFBoxLabelStripBase.
    /// </summary>
    private PELMETRARichTextBoxExtended RTFBOX
    {
      get { return (this.Parent as E2KRTFBoxLabelStripBase)?.RTFBOX; }
    }

    public List<string> PossibleFontNames
    {
      get
      {
        if (_possibleFontNames == null)
          _possibleFontNames = new List<string>(GetListWindowsFontNames());

        return _possibleFontNames;
      }
    }
    /// <summary>
    /// Replaces the list and repopulates Items from it; typed text is not checked against this
    /// list.
    /// </summary>
    public void SetFontNames(IEnumerable<string> yFontNames)
    {
      _possibleFontNames = new List<string>(yFontNames);

      Items.Clear();
      foreach (string vFontName in PossibleFontNames)
      {
        Items.Add(vFontName);
      }
    }

    public E2KRTFBoxFontNameDropDown()
      : base()
    {
      if (CALNETEC.Common.CALNETECRunMode.Active)
      {
        NativeTextBox.TransformEnterToTab = true;

        NativeTextBox.Leave += new EventHandler(NativeTextBox_Leave);
        foreach (string vFontName in PossibleFontNames)
        {
          Items.Add(vFontName);
        }
      }
    }

    protected override void OnSelectionChangeCommitted(EventArgs e)
    {
      base.OnSelectionChangeCommitted(e);

      if (RTFBOX.SelectionLength > 0)
      {
        string vFontName = NativeTextBox.TextTrimmed;
        if (vFontName != "")
        {
          RTFBOX.PELMETRAApplySelectionChange(E2KRTFBoxChangeSelectionFlags.SetFontName, new PELMETRAFontInfo(vFontName, 0, FontStyle.Regular));
        }
      }
    }
    private void NativeTextBox_Leave(object sender, EventArgs e)
    {
      if (RTFBOX.SelectionLength > 0)
      {
        PELMETRATextBox vTextBox = sender as PELMETRATextBox;

        if (vTextBox != null)
        {
          string vFontName = vTextBox.TextTrimmed;
          if (vFontName != "")
          {
            RTFBOX.PELMETRAApplySelectionChange(E2KRTFBoxChangeSelectionFlags.SetFontName, new PELMETRAFontInfo(vFontName, 0, FontStyle.Regular));
          }
        }
      }
    }
  }
}
