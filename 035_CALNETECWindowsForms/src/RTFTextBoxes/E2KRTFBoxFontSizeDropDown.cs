/*
 * Offers font sizes from PELMETRAFontSizeInfo, loaded into Items in run mode. It applies a
 * committed or typed size to the selected text in the rich text box of its direct parent label
 * strip. Nothing happens when no text is selected or the trimmed text does not parse as a number.
 */
using System;
using System.Windows.Forms;

using CALNETEC.Windows.Forms.TextBoxes;
using CALNETEC.Windows.Forms.DropDowns;
using CALNETEC.Windows.Forms.Fonts;

namespace CALNETEC.Windows.Forms.RTFTextBoxes
{
  /// <summary>
  /// Summary description for E2KRTFBoxFontSizeDropDown.
  /// </summary>
  public class E2KRTFBoxFontSizeDropDown : PELMETRADropDownBoxComboBox
  {
    /// <summary>
    /// Filled lazily from PELMETRAFontSizeInfo on first read and kept after that; callers get the
    /// live list, not a copy.
    /// </summary>
    private System.Collections.Generic.List<int> _possibleFontSizes;

    private PELMETRARichTextBoxExtended RTFBOX
    {
      get { return (this.Parent as E2KRTFBoxLabelStripBase)?.RTFBOX; }
    }

    public System.Collections.Generic.List<int> PossibleFontSizes
    {
      get
      {
        if (_possibleFontSizes == null)
          _possibleFontSizes = new System.Collections.Generic.List<int>(PELMETRAFontSizeInfo.GetListFontSizes());

        return _possibleFontSizes;
      }
    }

    public E2KRTFBoxFontSizeDropDown()
      : base()
    {
      if (CALNETEC.Common.CALNETECRunMode.Active)
      {
        NativeTextBox.TransformEnterToTab = true;

        NativeTextBox.Leave += new EventHandler(cmbSize_NativeTextBox_Leave);
        foreach (int vSize in PossibleFontSizes)
        {
          Items.Add(vSize);
        }
      }
    }

    /// <summary>
    /// The selection check runs before parsing. float.TryParse uses the current culture and accepts
    /// sizes outside the integer list, so '10,5' gives 10.5 under a culture whose decimal separator
    /// is a comma.
    /// </summary>
    protected override void OnSelectionChangeCommitted(EventArgs e)
    {
      base.OnSelectionChangeCommitted(e);

      float vSize;
      if ((RTFBOX.SelectionLength > 0) && (float.TryParse(NativeTextBox.TextTrimmed, out vSize)))
      {
        RTFBOX.PELMETRAApplySelectionChange(E2KRTFBoxChangeSelectionFlags.SetFontSize, new PELMETRAFontInfo("", vSize, System.Drawing.FontStyle.Regular));
      }
    }
    private void cmbSize_NativeTextBox_Leave(object sender, EventArgs e)
    {
      if (RTFBOX.SelectionLength > 0)
      {
        PELMETRATextBox vTextBox = sender as PELMETRATextBox;
        float vSize;

        if ((vTextBox != null) && (float.TryParse(vTextBox.TextTrimmed, out vSize)))
        {
          RTFBOX.PELMETRAApplySelectionChange(E2KRTFBoxChangeSelectionFlags.SetFontSize, new PELMETRAFontInfo("", vSize, System.Drawing.FontStyle.Regular));
        }
      }
    }
  }
}
