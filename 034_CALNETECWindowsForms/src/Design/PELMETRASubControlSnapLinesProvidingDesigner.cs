/*
 * Adds the snap lines of a control's child controls to that control's own snap lines in the
 * Windows Forms designer. The SnapLines getter takes the children from the control's own list when
 * it implements the specific interface, and otherwise from its Controls collection. It creates a
 * temporary designer for each child and reads that designer's lines, then shifts each offset into
 * the host's coordinates through PELMETRAGetMissingOffSet. Lines are filtered by Label text
 * alignment and by ShouldProvideSnapLine. Exceptions are swallowed, so the base lines are still
 * returned.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Windows.Forms.Design.Behavior;
using System.ComponentModel;
using System.ComponentModel.Design;
using CALNETEC.Common;

namespace CALNETEC.Windows.Forms.Design
{
    public class PELMETRASubControlSnapLinesProvidingDesigner : ControlDesigner
    {
        /// <summary>
        /// Flags a control reports through Behaviour. LabelAllSnapLines lets every line of a child
        /// Label through, not only the lines that match its text alignment.
        /// </summary>
        [Serializable]
        [Flags]
        public enum SnapLinesProvidingBehaviour : long
        {
            None = 0,
            LabelAllSnapLines = 1
        }

        /// <summary>
        /// A control implements this to choose its Behaviour; without it, Behaviour stays None.
        /// </summary>
        public interface IE2KSubControlSnapLinesProvidingDesignableControl
        {
            SnapLinesProvidingBehaviour Behaviour { get; }
        }

        /// <summary>
        /// Lets a control name the children whose lines are offered and veto single lines.
        /// ShouldProvideSnapLine sees the child's original, unshifted line.
        /// </summary>
        public interface IE2KSpecificSubControlSnapLinesProvidingDesignableControl : IE2KSubControlSnapLinesProvidingDesignableControl
        {
            IEnumerable<Control> GetSubControlsForSnapLines();
            bool ShouldProvideSnapLine(Control ySubControl, SnapLine ySnapLine);
        }

        public override IList SnapLines
        {
            get
            {
                // Starts from the host's own lines and appends to that list. Lines added before an
                // exception stay in it.
                IList b = base.SnapLines;
                try
                {
                    IEnumerable<Control> aSubControls = null;
                    var aBehaviour = SnapLinesProvidingBehaviour.None;
                    if (Component is IE2KSubControlSnapLinesProvidingDesignableControl aDesignableControl)
                    {
                        aBehaviour = aDesignableControl.Behaviour;
                    }

                    var aIE2KSpecificSubControlSnapLinesProvidingDesignableControl = Component as IE2KSpecificSubControlSnapLinesProvidingDesignableControl;
                    if (aIE2KSpecificSubControlSnapLinesProvidingDesignableControl != null)
                    {
                        aSubControls = aIE2KSpecificSubControlSnapLinesProvidingDesignableControl.GetSubControlsForSnapLines();
                    }
                    else
                    {
                        if (Component is Control aControl)
                        {
                            // This branch takes only direct children; grandchildren are not
                            // visited.
                            aSubControls = aControl.Controls.OfType<Control>();
                        }
                    }

                    if (aSubControls != null)
                    {
                        foreach (Control item in aSubControls)
                        {
                            var aLabel = item as System.Windows.Forms.Label;

                            // A fresh designer is created for each child just to read its lines,
                            // and the using block disposes of it.
                            var aDesigner = TypeDescriptor.CreateDesigner(item, typeof(IDesigner));
                            if (aDesigner != null)
                            {
                                using (aDesigner)
                                {
                                    aDesigner.Initialize(item);
                                    // A failure in one child drops only that child's remaining
                                    // lines, and the loop goes on with the next child.
                                    try
                                    {
                                        if (aDesigner is ControlDesigner aControlDesigner)
                                        {
                                            var aSnapLines = aControlDesigner.SnapLines;
                                            if (aSnapLines != null)
                                            {
                                                foreach (SnapLine aSnapLine in aSnapLines)
                                                {
                                                    int aOffset = aSnapLine.Offset;
                                                    // A child's offsets are relative to the child, so
                                                    // its position and its parents' positions up to the
                                                    // host are added.
                                                    PELMETRAGetMissingOffSet(item, aSnapLine.SnapLineType, ref aOffset);

                                                    var aNewSnapLine = new SnapLine(aSnapLine.SnapLineType, aOffset, aSnapLine.Filter, aSnapLine.Priority);

                                                    var aNotify = true;
                                                    // For a Label without LabelAllSnapLines, Baseline
                                                    // always passes. Left and Right pass only when
                                                    // TextAlign is on that side; for example, MiddleLeft
                                                    // keeps Left and drops Right. All other line types
                                                    // are dropped.
                                                    if (aLabel != null && !aBehaviour.HasFlag(SnapLinesProvidingBehaviour.LabelAllSnapLines))
                                                    {
                                                        aNotify = false;
                                                        switch (aSnapLine.SnapLineType)
                                                        {
                                                            case SnapLineType.Left:
                                                                if (aLabel.TextAlign.PELMETRAIsAnyOf(new[] { ContentAlignment.BottomLeft, ContentAlignment.MiddleLeft, ContentAlignment.TopLeft })) aNotify = true;
                                                                break;
                                                            case SnapLineType.Right:
                                                                if (aLabel.TextAlign.PELMETRAIsAnyOf(new[] { ContentAlignment.BottomRight, ContentAlignment.MiddleRight, ContentAlignment.TopRight })) aNotify = true;
                                                                break;
                                                            case SnapLineType.Baseline:
                                                                aNotify = true;
                                                                break;
                                                            default:
                                                                break;
                                                        }
                                                    }
                                                    if (aNotify)
                                                    {
                                                        // The shifted copy is what gets added, while
                                                        // ShouldProvideSnapLine receives the original line.
                                                        if (aIE2KSpecificSubControlSnapLinesProvidingDesignableControl == null || aIE2KSpecificSubControlSnapLinesProvidingDesignableControl.ShouldProvideSnapLine(item, aSnapLine)) b.Add(aNewSnapLine);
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
                }
                catch
                {
                }
                return b;
            }
        }

        /// <summary>
        /// Adds Top for Baseline, Bottom, Horizontal and Top, and adds Left for Left, Right and
        /// Vertical, then recurses through the parents. Example: a Baseline of 13 on a child at Top
        /// 10, inside a panel at Top 20 in the host, becomes 13 + 10 + 20 = 43.
        /// </summary>
        private void PELMETRAGetMissingOffSet(Control yControl, SnapLineType ySnapLineType, ref int yOffSet)
        {
            switch (ySnapLineType)
            {
                case SnapLineType.Baseline:
                    yOffSet += yControl.Top;
                    break;
                case SnapLineType.Bottom:
                    yOffSet += yControl.Top;
                    break;
                case SnapLineType.Horizontal:
                    yOffSet += yControl.Top;
                    break;
                case SnapLineType.Left:
                    yOffSet += yControl.Left;
                    break;
                case SnapLineType.Right:
                    yOffSet += yControl.Left;
                    break;
                case SnapLineType.Top:
                    yOffSet += yControl.Top;
                    break;
                case SnapLineType.Vertical:
                    yOffSet += yControl.Left;
                    break;
                default:
                    break;
            }

            // Recursion stops at the host or at a control with no parent. If the child is not
            // inside the host, the positions of all its ancestors are summed.
            if (yControl.Parent != null && yControl.Parent != Component)
            {
                PELMETRAGetMissingOffSet(yControl.Parent, ySnapLineType, ref yOffSet);
            }
        }
    }
}
