/*
 * Extension methods on Control and DockStyle for WinForms layout work: coloring a control by mouse
 * state, adding up sizes from docked children, finding a neighbor by sorting siblings by position,
 * and adjusting bounds, padding, size and location by deltas. The add, remove and contains helpers
 * check InvokeRequired and re-run themselves on the control's UI thread through Invoke. Many
 * members just forward to PELMETRAControlHelpers.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using CALNETEC.Common;

namespace CALNETEC.Windows.Forms.Controls
{
    public static class PELMETRAControlExtensions
    {
        /// <summary>
        /// Without a color set it uses E2KGUILayout.CurrentSet.CommonColors.Labels. When yActive is
        /// false, over and down are both false, so only the selected or normal colors can apply.
        /// </summary>
        public static void E2XShowColorsByMouseState(this Control c, bool yActive = true, bool ySelected = false, PELMETRALabelColorSet yColorSet = null)
        {
            if (yColorSet == null)
            {
                yColorSet = E2KGUILayout.CurrentSet.CommonColors.Labels;
            }

            bool over = yActive && PELMETRAControlHelpers.E2XContainsMouse(c);
            // Control.MouseButtons is the global button state, and it must equal Left exactly, so
            // Left plus Right together does not count as down.
            bool down = yActive && Control.MouseButtons == MouseButtons.Left;

            if (c != null)
            {
                if (over)
                {
                    if (down)
                    {
                        // In the mouse-down and mouse-over states, a color that is Color.Empty is
                        // left untouched, so a set can override only the fore or only the back
                        // color.
                        if (yColorSet.MouseDown.ForeColor != Color.Empty)
                            c.ForeColor = yColorSet.MouseDown.ForeColor;
                        if (yColorSet.MouseDown.BackColor != Color.Empty)
                            c.BackColor = yColorSet.MouseDown.BackColor;
                    }
                    else
                    {
                        if (yColorSet.MouseOver.ForeColor != Color.Empty)
                            c.ForeColor = yColorSet.MouseOver.ForeColor;
                        if (yColorSet.MouseOver.BackColor != Color.Empty)
                            c.BackColor = yColorSet.MouseOver.BackColor;
                    }
                }
                else
                {
                    if (ySelected)
                    {
                        // The selected and normal states assign both colors with no Empty check.
                        c.ForeColor = yColorSet.Selected.ForeColor;
                        c.BackColor = yColorSet.Selected.BackColor;
                    }
                    else if (yColorSet.Normal.IsEmpty)
                    {
                        // An empty normal set makes the control take its parent's colors. With no
                        // parent, the colors stay as they are.
                        if (c.Parent != null)
                        {
                            c.ForeColor = c.Parent.ForeColor;
                            c.BackColor = c.Parent.BackColor;
                        }
                    }
                    else
                    {
                        c.ForeColor = yColorSet.Normal.ForeColor;
                        c.BackColor = yColorSet.Normal.BackColor;
                    }
                }
            }
        }

        public static string E2XTypeName(this Control c)
        {
            return c.GetType().Name;
        }

        public static string E2XFullName(this Control c)
        {
            return c.GetType().FullName;
        }

        public static string E2XToNames(this IEnumerable<Control> cs)
        {
            return CommaSeparated.GetList(new List<string>(cs.Select(x => x.Name)));
        }

        public static bool E2XIsMouseOver(this Control c)
        {
            // MousePosition is in screen coordinates, so it is converted to client coordinates
            // before testing against ClientRectangle, which leaves out borders.
            return c.ClientRectangle.Contains(c.PointToClient(Control.MousePosition));
        }

        public static bool E2XIsMouseDown(this Control c)
        {
            return c.ClientRectangle.Contains(c.PointToClient(Control.MousePosition)) && Control.MouseButtons == MouseButtons.Left;
        }

        public static bool E2XIsDocked(this Control c)
        {
            // Only Top, Bottom, Left and Right count as docked, so Fill and None return false.
            return c.Dock != DockStyle.None && c.Dock != DockStyle.Fill;
        }

        /// <summary>
        /// The width is the horizontal padding plus the width of each Left or Right docked child
        /// plus the MinimumSize.Width of each Fill child, with visibility ignored. For example,
        /// padding 4+4, Left children 50 and 30 and a Fill child with minimum width 100 give 188.
        /// </summary>
        public static int E2XControlCalcAutoWidth(this Control yControl)
        {
            int w = yControl.Padding.Horizontal;
            Control[] cs = yControl.E2XGetControlsArray();

            foreach (Control c in cs)
            {
                DockStyle ds = c.Dock;

                if (ds == DockStyle.Left || ds == DockStyle.Right)
                {
                    w += c.Width;
                }
                else if (ds == DockStyle.Fill)
                {
                    w += c.MinimumSize.Width;
                }
            }

            return w;
        }

        /// <summary>
        /// This is the vertical counterpart: Top and Bottom heights and Fill minimum heights are
        /// added to the vertical padding.
        /// </summary>
        public static int E2XControlCalcAutoHeight(this Control yControl)
        {
            int h = yControl.Padding.Vertical;
            Control[] cs = yControl.E2XGetControlsArray();

            foreach (Control c in cs)
            {
                DockStyle ds = c.Dock;

                if (ds == DockStyle.Top || ds == DockStyle.Bottom)
                {
                    h += c.Height;
                }
                else if (ds == DockStyle.Fill)
                {
                    h += c.MinimumSize.Height;
                }
            }

            return h;
        }

        public static void E2XSetControlRestHeight(this Control yParent, Control yControl)
        {
            // Gives yControl the height left over after its visible siblings.
            yControl.Height = yParent.E2XGetControlsHeight(yControl);
        }

        /// <summary>
        /// The result is the client height minus the heights of all visible children except
        /// yExcludeControl, minus 2. For example, client height 300 with visible children of 40 and
        /// 60 gives 198. The result can be negative.
        /// </summary>
        public static int E2XGetControlsHeight(this Control yParent, Control yExcludeControl = null)
        {
            int h = 0;
            foreach (Control c in yParent.E2XGetControlsArray())
            {
                if (c != yExcludeControl && c.Visible)
                    h += c.Height;
            }

            return yParent.ClientSize.Height - h - 2;
        }

        /// <summary>
        /// The control itself is checked before its children, depth first, and the first focused
        /// control found is returned. Without yRecursive only the control itself is tested, and a
        /// null control gives null.
        /// </summary>
        public static Control E2XGetFocusedControl(this Control yControl, bool yRecursive = false)
        {
            if (yControl != null)
            {
                if (yControl.Focused)
                    return yControl;
                if (yRecursive)
                {
                    Control[] cs = PELMETRAControlHelpers.ToArray(yControl.Controls);
                    foreach (Control c in cs)
                    {
                        Control find = E2XGetFocusedControl(c, yRecursive);
                        if (find != null)
                            return find;
                    }
                }
            }
            return null;
        }

        public static List<Control> E2XGetControlsSortedByX(this Control p)
        {
            List<Control> cs = new List<Control>(PELMETRAControlHelpers.ToArray(p.Controls));
            cs.Sort((c1, c2) => c1.Left.CompareTo(c2.Left));
            // Orders by Left, breaking ties by Top, so controls stacked in one column keep their
            // vertical order.
            cs.Sort((c1, c2) =>
            {
                int r = c1.Left.CompareTo(c2.Left);
                if (r == 0)
                    r = c1.Top.CompareTo(c2.Top);
                return r;
            });

            return cs;
        }

        /// <summary>
        /// A Left-docked control pairs with its next sibling in x order, Right with the previous
        /// one, Top with the one below and Bottom with the one above. Fill and None return null.
        /// The control needs a parent, because the sibling lookup reads the parent's Controls.
        /// </summary>
        public static Control E2XFindControlToDockAgainst(this Control p)
        {
            switch (p.Dock)
            {
                case DockStyle.Left:
                    return p.Parent.E2XFindControlHAfter(p);
                case DockStyle.Right:
                    return p.Parent.E2XFindControlHBefore(p);
                case DockStyle.Top:
                    return p.Parent.E2XFindControlVBelow(p);
                case DockStyle.Bottom:
                    return p.Parent.E2XFindControlVAbove(p);
                default:
                    return null;
            }
        }

        public static Control E2XFindControlHBefore(this Control p)
        {
            return E2XFindControlHBefore(p.Parent, p);
        }

        public static Control E2XFindControlHAfter(this Control p)
        {
            return E2XFindControlHAfter(p.Parent, p);
        }

        /// <summary>
        /// The list is rebuilt and sorted on every call. The first control in x order has no
        /// predecessor and gets null.
        /// </summary>
        public static Control E2XFindControlHBefore(this Control p, Control c)
        {
            // find previous control in horizontal layout

            List<Control> cs = E2XGetControlsSortedByX(p);
            int index = cs.IndexOf(c);
            if (index > 0)
                return cs[index - 1];

            return null;
        }

        public static Control E2XFindControlHAfter(this Control p, Control c)
        {
            // find next control in horizontal layout

            List<Control> cs = E2XGetControlsSortedByX(p);
            int index = cs.IndexOf(c);
            // The last control in x order has no successor and gets null.
            if (index < cs.Count - 1)
                return cs[index + 1];

            return null;
        }

        public static List<Control> E2XGetControlsSortedByY(this Control p)
        {
            List<Control> cs = new List<Control>(PELMETRAControlHelpers.ToArray(p.Controls));
            // Orders by Top, breaking ties by Left.
            cs.Sort((c1, c2) =>
            {
                int r = c1.Top.CompareTo(c2.Top);
                if (r == 0)
                    r = c1.Left.CompareTo(c2.Left);
                return r;
            });

            return cs;
        }

        public static Control E2XFindControlVAbove(this Control p)
        {
            return E2XFindControlVAbove(p.Parent, p);
        }

        public static Control E2XFindControlVBelow(this Control p)
        {
            return E2XFindControlVBelow(p.Parent, p);
        }

        public static Control E2XFindControlVAbove(this Control p, Control c)
        {
            // find above control in vertical layout

            List<Control> cs = E2XGetControlsSortedByY(p);
            int index = cs.IndexOf(c);
            if (index > 0)
                return cs[index - 1];

            return null;
        }

        public static Control E2XFindControlVBelow(this Control p, Control c)
        {
            // find below control in vertical layout

            List<Control> cs = E2XGetControlsSortedByY(p);
            int index = cs.IndexOf(c);
            if (index < cs.Count - 1)
                return cs[index + 1];

            return null;
        }

        /// <summary>
        /// Each argument is a delta added to the current bounds, and negative values move left or
        /// up or shrink. For example, Left 5 and Width -5 keep the right edge in place.
        /// </summary>
        public static void E2XBoundsAdd(this Control c, int Left = 0, int Top = 0, int Width = 0, int Height = 0)
        {
            Rectangle r = c.Bounds;
            c.Bounds = new Rectangle(r.Left + Left, r.Top + Top, r.Width + Width, r.Height + Height);
        }

        public static void E2XPaddingAdd(this Control c, int Left = 0, int Top = 0, int Right = 0, int Bottom = 0, int All = 0)
        {
            Padding p = c.Padding;
            // All is added to every side on top of that side's own delta. For example, padding
            // 2,2,2,2 with Left 3 and All 1 becomes 6,3,3,3.
            c.Padding = new Padding(p.Left + Left + All, p.Top + Top + All, p.Right + Right + All, p.Bottom + Bottom + All);
        }

        /// <summary>
        /// -1 means keep that side's current value, so a side cannot be set to -1 through this
        /// method.
        /// </summary>
        public static void E2XPaddingSet(this Control c, int Left = -1, int Top = -1, int Right = -1, int Bottom = -1)
        {
            Padding p = c.Padding;
            if (Left == -1)
                Left = p.Left;
            if (Top == -1)
                Top = p.Top;
            if (Right == -1)
                Right = p.Right;
            if (Bottom == -1)
                Bottom = p.Bottom;
            c.Padding = new Padding(Left, Top, Right, Bottom);
        }

        public static void E2XSizeAdd(this Control c, int Width = 0, int Height = 0)
        {
            Size s = c.Size;
            c.Size = new Size(c.Width + Width, c.Height + Height);
        }

        public static void E2XLocationAdd(this Control c, int X = 0, int Y = 0)
        {
            Point p = c.Location;
            c.Location = new Point(p.X + X, p.Y + Y);
        }

        public static bool E2XIsDockTopOrBottom(this DockStyle yDock)
        {
            return (yDock == DockStyle.Top || yDock == DockStyle.Bottom);
        }

        public static bool E2XIsDockLeftOrRight(this DockStyle yDock)
        {
            return (yDock == DockStyle.Left || yDock == DockStyle.Right);
        }

        public static bool E2XIsDockTopOrBottom(this Control c)
        {
            return (c.Dock == DockStyle.Top || c.Dock == DockStyle.Bottom);
        }

        public static bool E2XIsDockLeftOrRight(this Control c)
        {
            return (c.Dock == DockStyle.Left || c.Dock == DockStyle.Right);
        }

        public static void E2XMoveInParentToChildIndexOfControl(this Control c, Control yControl)
        {
            if (c != null && c.Parent != null && yControl != null)
            {
                // GetChildIndex throws ArgumentException if yControl is not in the collection, so
                // yControl must be a sibling of c.
                int index = c.Parent.Controls.GetChildIndex(yControl);  // index of control positioned after it
                c.Parent.Controls.SetChildIndex(c, index);  // position at index of positioned after
            }
        }

        public static IEnumerable<Control> E2XGetControlsRecursive(this Control yControl)
        {
            return PELMETRAControlHelpers.GetControlsRecursive(yControl);
        }

        public static T E2XFindParent<T>(this Control yControl)
        {
            return PELMETRAControlHelpers.FindParent<T>(yControl);
        }

        public static Form E2XFindParentForm(this Control yControl)
        {
            return PELMETRAControlHelpers.FindParentForm(yControl);
        }

        public static T E2XGetFirstControl<T>(this Control yControl)
        {
            T[] cs = PELMETRAControlHelpers.GetControlsArray<T>(yControl);
            // Returns default(T), which is null for reference types, when no matching child
            // exists.
            return (cs.Length > 0 ? cs[0] : default(T));
        }

        public static T[] E2XGetControlsArray<T>(this Control yControl)
        {
            return PELMETRAControlHelpers.GetControlsArray<T>(yControl);
        }

        public static Control E2XGetControlByName(this Control yControl, string yName)
        {
            return PELMETRAControlHelpers.GetControlByName(yControl, yName);
        }

        public static T E2XGetControlByName<T>(this Control yControl, string yName) where T : Control
        {
            return PELMETRAControlHelpers.GetControlByName<T>(yControl, yName);
        }

        public static Control[] E2XGetControlsArray(this Control yControl, params Control[] yExclude)
        {
            return PELMETRAControlHelpers.GetControlsArray(yControl, yExclude);
        }

        public static List<Control> E2XGetControlsList(this Control yControl, params Control[] yExclude)
        {
            return PELMETRAControlHelpers.GetControlsList(yControl, yExclude);
        }

        public static List<Control> E2XGetControlByName(this Control yControl)
        {
            // Takes no name, and returns GetControlsList with an empty exclusion array.
            return PELMETRAControlHelpers.GetControlsList(yControl, new Control[0]);
        }

        public static void E2XClearAndDisposeContainedControls(this Control yControl, params Control[] yExclude)
        {
            // disposes all contained controls
            PELMETRAControlHelpers.ClearAndDisposeContainedControls(yControl, yExclude);
        }

        /// <summary>
        /// These typed delegates let Invoke call the same extension method again on the UI thread
        /// with its arguments boxed.
        /// </summary>
        private delegate Control ControlAddDelegate(Control c, Control yControl, int ix);
        private delegate Control ControlAddZOrderDelegate(Control c, Control yControl, PELMETRAControlZOrder yZOrder);
        private delegate Control ControlRemoveDelegate(Control c, Control yControl);
        private delegate bool ControlContainsDelegate(Control c, Control yControl);

        public static Control E2XControlAdd(this Control c, Control yControl, int yIndex = -1)
        {
            // Off the UI thread, Invoke runs the method again on the control's thread and blocks
            // until it returns, so the caller still gets the added control.
            if (c.InvokeRequired)
                return (Control)c.Invoke(new ControlAddDelegate(E2XControlAdd), c, yControl, yIndex);

            c.Controls.Add(yControl);
            // Index -1, the default, moves the control to the end of the collection.
            c.Controls.SetChildIndex(yControl, yIndex);

            return yControl;
        }

        public static Control E2XControlAdd(this Control c, Control yControl, PELMETRAControlZOrder yZOrder)
        {
            if (c.InvokeRequired)
                return (Control)c.Invoke(new ControlAddZOrderDelegate(E2XControlAdd), c, yControl, yZOrder);

            c.Controls.Add(yControl);
            // With NoChange the z-order is left where Add put it.
            if (yZOrder == PELMETRAControlZOrder.SendToBack)
                yControl.SendToBack();
            else if (yZOrder == PELMETRAControlZOrder.BringToFront)
                yControl.BringToFront();

            return yControl;
        }

        public static Control E2XControlRemove(this Control c, Control yControl)
        {
            if (c.InvokeRequired)
                return (Control)c.Invoke(new ControlRemoveDelegate(E2XControlRemove), c, yControl);

            // A null control, or one that is not a child of c, is returned without any change.
            if (yControl != null)
            {
                if (c.Contains(yControl) == true)
                    c.Controls.Remove(yControl);
            }

            return yControl;
        }

        /// <summary>
        /// The whole call is marshalled to the UI thread, which removes and disposes yControl
        /// there.
        /// </summary>
        public static void E2XControlRemoveAndDispose(this Control c, Control yControl)
        {
            if (c.InvokeRequired)
            {
                c.Invoke(new Action<Control, Control>(E2XControlRemoveAndDispose), c, yControl);
                return;
            }

            if (yControl != null)
            {
                if (c.Contains(yControl) == true)
                    c.Controls.Remove(yControl);

                // The control is disposed even when it was not a child of c.
                yControl.Dispose();
            }
        }

        public static void E2XRemoveControlsAndDispose(this Control yControl)
        {
            // The children are copied to an array first, because disposing a child also removes it
            // from its parent's Controls while the loop runs. Unlike the Invoke-checked methods,
            // this one must be called on the UI thread.
            Control[] cs = PELMETRAControlHelpers.ToArray(yControl.Controls);
            foreach (Control c in cs)
                c.Dispose();
            yControl.Controls.Clear();
        }

        public static bool E2XControlContains(this Control c, Control yControl)
        {
            if (c.InvokeRequired)
                return (bool)c.Invoke(new ControlContainsDelegate(E2XControlContains), c, yControl);

            return c.Controls.Contains(yControl);
        }

        public static void E2XControlAddExpandedToClientSizeDocked(this Control c, Control yControl, DockStyle yDockStyle)
        {
            // The size is set before docking, so the control already fills the client area if the
            // dock style leaves its size alone.
            yControl.Size = c.ClientSize;
            yControl.Dock = yDockStyle;
            c.Controls.Add(yControl);
        }

        /// <summary>
        /// The size is applied before Add so the first layout uses it. Z-order changes come after
        /// Add because SendToBack and BringToFront act within the parent, and the yCustomize
        /// callback runs last on the added control.
        /// </summary>
        public static void E2XControlAddDocked(this Control c, Control yControl, DockStyle yDockStyle, int yHeightOrWidthWhenDocked = -1, PELMETRAControlZOrder yZOrder = PELMETRAControlZOrder.NoChange, Action<Control> yCustomize = null)
        {
            yControl.Dock = yDockStyle;

            if (yDockStyle == DockStyle.Top || yDockStyle == DockStyle.Bottom)
            {
                // A negative value, -1 by default, keeps the current height. Fill and None ignore
                // the size argument completely.
                if (yHeightOrWidthWhenDocked >= 0)
                    yControl.Height = yHeightOrWidthWhenDocked;
            }
            else if (yDockStyle == DockStyle.Left || yDockStyle == DockStyle.Right)
            {
                if (yHeightOrWidthWhenDocked >= 0)
                    yControl.Width = yHeightOrWidthWhenDocked;
            }

            c.Controls.Add(yControl);

            if (yZOrder == PELMETRAControlZOrder.SendToBack)
                yControl.SendToBack();
            else if (yZOrder == PELMETRAControlZOrder.BringToFront)
                yControl.BringToFront();

            if (yCustomize != null)
                yCustomize(yControl);
        }
    }
}
