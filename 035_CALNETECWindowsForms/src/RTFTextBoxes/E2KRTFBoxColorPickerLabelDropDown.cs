using System.Drawing;
using System.Windows.Forms;

using CALNETEC.Windows.Forms.Colors;
using CALNETEC.Windows.Forms.Controls;
using CALNETEC.Windows.Forms.Forms;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.Labels;

namespace CALNETEC.Windows.Forms.RTFTextBoxes
{
  #region  E2KRTFBoxColorPickerLabelDropDown class (Implementation)

  /// <summary>
  /// Toolbar label that opens the colour selection popup and hands the picked colour to the rich
  /// text box of the enclosing label strip as the operation COLORS_FORECOLOR or COLORS_BACKCOLOR.
  /// </summary>
  public class E2KRTFBoxColorPickerLabelDropDown : PELMETRALabelWithDropDown, IE2KColorSelectionControl
  {
    /// <summary>
    /// Resolved on every access; null while the label is not placed inside a strip.
    /// </summary>
    private PELMETRARichTextBoxExtended RTFBOX
    {
      get
      {
        E2KRTFBoxLabelStripBase vLabelStrip = this.E2XFindParent<E2KRTFBoxLabelStripBase>();
        return (vLabelStrip == null) ? null : vLabelStrip.RTFBOX;
      }
    }

    /// <summary>
    /// The colour part the popup picks.
    /// </summary>
    protected virtual PELMETRAColorSelectionPart GetSelectionPart()
    {
      return PELMETRAColorSelectionPart.ForeColor;
    }

    public E2KRTFBoxColorPickerLabelDropDown()
      : base()
    {
      Width = 40;
      Text = "";
      TextAlign = ContentAlignment.MiddleLeft;
      ImageKeyName = PELMETRAImageNames.FORMAT.ForeColor;
      ImageAlign = ContentAlignment.MiddleLeft;
      Borders = PELMETRABorderStyle.All;
      BorderMargin = new Padding(1);
      EnableMouseHighLighting = true;
      UseBorderHighLighting = true;
      DropDownOnButtonClick = true;
      LabelStripDisplayStyle = PELMETRALabelStripDisplayStyle.ImageOnly;
    }

    protected override void OnPELMETRAGetDropDownForm(PELMETRAPopupFormEventArgs e)
    {
      base.OnPELMETRAGetDropDownForm(e);

      e.PopupForm = new PELMETRAColorSelectionPopupForm(this, GetSelectionPart());
    }

    /// <summary>
    /// Does nothing when no rich text box can be found.
    /// </summary>
    private void ApplyColor(string yOperationName, Color yColor)
    {
      if (RTFBOX != null)
      {
        E2KRTFBoxOperationItemEventArgs vArgs = new E2KRTFBoxOperationItemEventArgs(this, yOperationName);
        vArgs.Tag = yColor;
        RTFBOX.PELMETRAHandleItemOperation(vArgs);
      }
    }

    public void SetForeColor(Color yForeColor)
    {
      ApplyColor(E2KRTFBoxGUIItems.OP_COLORS_FORECOLOR, yForeColor);
    }

    public void SetBackColor(Color yBackColor)
    {
      ApplyColor(E2KRTFBoxGUIItems.OP_COLORS_BACKCOLOR, yBackColor);
    }
  }

  /// <summary>
  /// The same label for the back colour of the text.
  /// </summary>
  public class E2KRTFBoxBackColorPickerLabelDropDown : E2KRTFBoxColorPickerLabelDropDown
  {
    protected override PELMETRAColorSelectionPart GetSelectionPart()
    {
      return PELMETRAColorSelectionPart.BackColor;
    }

    public E2KRTFBoxBackColorPickerLabelDropDown()
      : base()
    {
      ImageKeyName = PELMETRAImageNames.FORMAT.BackColor;
    }
  }

  #endregion
}
