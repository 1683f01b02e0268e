/*
 * Extends the design-time snap lines of a ListViewDropDown with the text baseline of its embedded
 * TextBox. It starts from the base designer's lines. It then builds a temporary designer for the
 * inner TextBox and copies that designer's baseline lines, shifted into the outer control's
 * coordinates. Any failure on the way is swallowed, so the designer still gets at least the base
 * lines.
 */
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms.Design;
using System.Windows.Forms.Design.Behavior;
using System.Windows.Forms;
using CALNETEC.Common;

namespace CALNETEC.Windows.Forms
{
    internal class ListViewDropDownBaseDesigner : ControlDesigner
    {

        public override IList SnapLines
        {
            get
            {
                // The base lines keep the outer control's own edges snappable; the inner lines are
                // appended to this same list.
                IList sl = base.SnapLines;
                try
                {
                    // The as-cast yields null for any other component, which skips straight to
                    // returning the base lines.
                    ListViewDropDown lateBoundComponent = this.Component as ListViewDropDown;
                    if ((lateBoundComponent != null) && (lateBoundComponent.TextBox != null))
                    {
                        // This designer exists only to read the TextBox's snap lines; the using
                        // block below disposes it once they are copied.
                        IDesigner designer =
                            TypeDescriptor.CreateDesigner(lateBoundComponent.TextBox, typeof(IDesigner));
                        if (designer != null)
                        {
                            using (designer)
                            {
                                // Initialize binds the temporary designer to the TextBox before
                                // its SnapLines are read.
                                designer.Initialize(lateBoundComponent.TextBox);
                                try
                                {
                                    ControlDesigner lateBoundDesigner = designer as ControlDesigner;
                                    if (lateBoundDesigner != null)
                                    {
                                        IList lateBoundList = lateBoundDesigner.SnapLines;
                                        if (lateBoundList != null)
                                        {
                                            foreach (SnapLine lateBoundSnap in lateBoundList)
                                            {
                                                // Only baseline lines pass this filter, so the outer
                                                // control gains just the text-baseline line and not
                                                // the inner box's edges.
                                                if (lateBoundSnap.SnapLineType == SnapLineType.Baseline)
                                                {
                                                    // The inner offset is measured from the TextBox's
                                                    // own top. Adding TextBox.Top moves it into the
                                                    // outer control, e.g. baseline 13 with TextBox.Top 3
                                                    // gives 16.
                                                    int offset = lateBoundSnap.Offset;

                                                    switch (lateBoundSnap.SnapLineType)
                                                    {
                                                        case SnapLineType.Baseline:
                                                            offset += lateBoundComponent.TextBox.Top;
                                                            break;
                                                        case SnapLineType.Bottom:
                                                            offset += lateBoundComponent.TextBox.Top;
                                                            break;
                                                        case SnapLineType.Horizontal:
                                                            offset += lateBoundComponent.TextBox.Left;
                                                            break;
                                                        case SnapLineType.Left:
                                                            offset += lateBoundComponent.TextBox.Left;
                                                            break;
                                                        case SnapLineType.Right:
                                                            offset += lateBoundComponent.TextBox.Left;
                                                            break;
                                                        case SnapLineType.Top:
                                                            offset += lateBoundComponent.TextBox.Top;
                                                            break;
                                                        case SnapLineType.Vertical:
                                                            offset += lateBoundComponent.TextBox.Left;
                                                            break;
                                                    }

                                                    // The copy keeps the original type, filter and
                                                    // priority, and only the offset changes.
                                                    SnapLine csl = new SnapLine(
                                                        lateBoundSnap.SnapLineType,
                                                        offset,
                                                        lateBoundSnap.Filter,
                                                        lateBoundSnap.Priority);
                                                    sl.Add(csl);
                                                }
                                            }
                                        }
                                    }
                                }
                                catch
                                {
                                }
                            }
                        }
                    }
                }
                catch
                {
                }

                // If an exception occurred in either try block, the list holds the base lines plus
                // whatever inner lines were added before the failure.
                return sl;
            }
        }
    }

}
