/*
 * Extension methods that turn a WinForms DockStyle into a collapse axis, into the direction toward
 * or away from the docked edge, or into the opposite edge, and that resolve a
 * PELMETRACollapsibleDockAlign against a given dock. Each mapping handles only Left, Right, Top
 * and Bottom. Fill, None and any other value go to the caller's fallback or come back unchanged,
 * so callers must pick a fallback that makes sense for undocked controls.
 */
using System.Windows.Forms;

using CALNETEC.Common;

namespace CALNETEC.Windows.Forms.Collapsibles
{
    public static class PELMETRACollapsibleHelpers
    {
        /// <summary>
        /// Left and Right docking collapse along the horizontal axis, Top and Bottom along the
        /// vertical one; for example DockStyle.Fill returns yFallBack, which is None unless the
        /// caller passes something else.
        /// </summary>
        public static PELMETRACollapseDirection E2XToCollapseDirection(this DockStyle yDock, PELMETRACollapseDirection yFallBack = PELMETRACollapseDirection.None)
        {
            switch (yDock)
            {
                case DockStyle.Left:
                    return PELMETRACollapseDirection.Horizontal;
                case DockStyle.Right:
                    return PELMETRACollapseDirection.Horizontal;
                case DockStyle.Top:
                    return PELMETRACollapseDirection.Vertical;
                case DockStyle.Bottom:
                    return PELMETRACollapseDirection.Vertical;
                default:
                    return yFallBack;
            }
        }
        /// <summary>
        /// Gives the direction that points at the docked edge, so Top maps to Up and Bottom to
        /// Down.
        /// </summary>
        public static PELMETRADirectionStyle E2XToDirectionStyle (this DockStyle yDock, PELMETRADirectionStyle yFallBack = PELMETRADirectionStyle.None)   
        {
            switch (yDock)
            {
                case DockStyle.Left:
                    return PELMETRADirectionStyle.Left;
                case DockStyle.Right:
                    return PELMETRADirectionStyle.Right;
                case DockStyle.Top:
                    return PELMETRADirectionStyle.Up;
                case DockStyle.Bottom:
                    return PELMETRADirectionStyle.Down;
                default:
                    return yFallBack;
            }
        }
        /// <summary>
        /// Mirror of E2XToDirectionStyle: gives the direction pointing away from the docked edge,
        /// so Left gives Right and Top gives Down.
        /// </summary>
        public static PELMETRADirectionStyle E2XToOpposide(this DockStyle yDock, PELMETRADirectionStyle yFallBack = PELMETRADirectionStyle.None)
        {
            switch (yDock)
            {
                case DockStyle.Left:
                    return PELMETRADirectionStyle.Right;
                case DockStyle.Right:
                    return PELMETRADirectionStyle.Left;
                case DockStyle.Top:
                    return PELMETRADirectionStyle.Down;
                case DockStyle.Bottom:
                    return PELMETRADirectionStyle.Up;
                default:
                    return yFallBack;
            }
        }
        /// <summary>
        /// Swaps each edge for its opposite; Fill and None have no opposite and come back as they
        /// are, so Fill stays Fill.
        /// </summary>
        public static DockStyle E2XGetOpposideDock(this DockStyle yDock)
        {
            switch (yDock)
            {
                case DockStyle.Left:
                    return DockStyle.Right;
                case DockStyle.Right:
                    return DockStyle.Left;
                case DockStyle.Top:
                    return DockStyle.Bottom;
                case DockStyle.Bottom:
                    return DockStyle.Top;
                default:
                    return yDock;
            }
        }
        /// <summary>
        /// An explicit Left or Right alignment wins whatever yDock is. Otherwise SameAsParent keeps
        /// yDock, and any other alignment flips it to the opposite edge. For example, yDock Top
        /// with SameAsParent gives Top, while another alignment value gives Bottom. Undocked values
        /// pass through unchanged.
        /// </summary>
        public static DockStyle E2XToDock(this PELMETRACollapsibleDockAlign yAlign, DockStyle yDock)
        {
            if (yAlign == PELMETRACollapsibleDockAlign.Left)
            {
                return DockStyle.Left; 
            }
            if (yAlign == PELMETRACollapsibleDockAlign.Right)
            {
                return DockStyle.Right; 
            }

            switch (yDock)
            {
                case DockStyle.Left:
                    return yAlign != PELMETRACollapsibleDockAlign.SameAsParent ? DockStyle.Right : DockStyle.Left;
                case DockStyle.Right:
                    return yAlign != PELMETRACollapsibleDockAlign.SameAsParent ? DockStyle.Left : DockStyle.Right;
                case DockStyle.Top:
                    return yAlign != PELMETRACollapsibleDockAlign.SameAsParent ? DockStyle.Bottom : DockStyle.Top;
                case DockStyle.Bottom:
                    return yAlign != PELMETRACollapsibleDockAlign.SameAsParent ? DockStyle.Top : DockStyle.Bottom;
                default:
                    return yDock;
            }
        }
    }

}
