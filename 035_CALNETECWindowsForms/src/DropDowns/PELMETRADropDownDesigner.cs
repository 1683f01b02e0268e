/*
 * Adds design-time snap lines to the drop-down so its text baseline lines up with neighbouring
 * controls in the forms designer. The getter takes the base control's snap lines and creates a
 * temporary designer for the inner native combo box. It reads that designer's baseline lines,
 * moves them into the outer control's coordinates and appends them to the list. Any exception is
 * swallowed, and the base list is still returned.
 */
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms.Design;
using System.Windows.Forms.Design.Behavior;


namespace CALNETEC.Windows.Forms.DropDowns
{
  /// <summary>
  /// PELMETRADropDown-Designer.
  /// </summary>
  internal class PELMETRADropDownDesigner : ControlDesigner
  {
    public override IList SnapLines
    {
      get
      {
        // The base list is extended in place and returned, so the outer control's own lines stay,
        // and the inner combo's baseline is added to them.
        IList SnapLines = base.SnapLines;
        try
        {
          PELMETRADropDownBase dd = this.Component as PELMETRADropDownBase;
          if (dd != null)
          {
            if (dd.NativeComboBox != null)
            {
              // A designer is created for the inner combo box only to read its snap lines; it is
              // not attached to a design surface.
              IDesigner d = TypeDescriptor.CreateDesigner(dd.NativeComboBox, typeof(IDesigner));
              if (d != null)
              {
                // The temporary designer is disposed when the block ends, after its lines have
                // been copied.
                using (d)
                {
                  d.Initialize(dd.NativeComboBox);

                  try
                  {
                    ControlDesigner td = d as ControlDesigner;
                    if (td != null)
                    {
                      IList lst = td.SnapLines;

                      if (lst != null)
                      {
                        foreach (SnapLine sl in lst)
                        {
                          // Only baseline lines of the inner combo are taken; its edge lines would
                          // only duplicate the outer control's own lines.
                          if (sl.SnapLineType == SnapLineType.Baseline)
                          {
                            int iValue = sl.Offset;
                            switch (sl.SnapLineType)
                            {
                              case SnapLineType.Baseline:
                                // The inner offset is relative to the combo box, so its Top is
                                // added: with a baseline offset of 13 and a Top of 4, the new line
                                // sits at 17 in the outer control.
                                iValue += dd.NativeComboBox.Top;
                                break;
                              case SnapLineType.Bottom:
                                iValue += dd.NativeComboBox.Top;
                                break;
                              case SnapLineType.Horizontal:
                                iValue += dd.NativeComboBox.Left;
                                break;
                              case SnapLineType.Left:
                                iValue += dd.NativeComboBox.Left;
                                break;
                              case SnapLineType.Right:
                                iValue += dd.NativeComboBox.Left;
                                break;
                              case SnapLineType.Top:
                                iValue += dd.NativeComboBox.Top;
                                break;
                              case SnapLineType.Vertical:
                                iValue += dd.NativeComboBox.Left;
                                break;
                            }
                            SnapLine c = new SnapLine(sl.SnapLineType, iValue, sl.Filter, sl.Priority);
                            SnapLines.Add(c);
                          }
                        }
                      }
                    }
                  }
                  catch { }
                }
              }
            }
          }
        }
        catch { }
        // If creating or reading the inner designer failed, this is just the base list.
        return SnapLines;
      }
    }
  }
}
