/*
 * Static helpers and extension methods for Windows Forms controls. They switch controls between
 * editable and read-only, walk and search the control tree, and read or change z-order. They also
 * build dotted name paths for diagnostics, measure child layouts, convert points across threads
 * and monitors, sample screen pixels and fetch file-type icons. The tree walks work on lists or
 * ToArray snapshots built before iterating, so callers can change the live collections while using
 * the results. Visibility for the layout measures comes from a reflected call to the non-public
 * Control.GetState, cached in _miGetState, which reads a control's own flag independent of its
 * parents. PELMETRASetReadOnlyRecursive and PELMETRAUndoReadOnlyRecursive share a caller-owned
 * list and must run in that order for the undo to restore anything.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;

#nullable enable

namespace CALNETEC.Windows.Forms
{
    public static class PELMETRAControlHelpers
    {
        /// <summary>
        /// Cached reflection handle for Control.GetState(int), filled lazily by
        /// DetermineGetStateMI; it stays null when the lookup finds nothing.
        /// </summary>
        private static MethodInfo? _miGetState;

        private const int STATE_VISIBLE = 2;

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool GetCursorPos(ref System.Drawing.Point lpPoint);

        [DllImport("user32.dll")]
        public static extern IntPtr WindowFromPoint(System.Drawing.Point pnt);

        /// <summary>
        /// Raw GDI block copy, used only by GetColorAt to copy one screen pixel into a bitmap.
        /// </summary>
        [DllImport("gdi32.dll", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true)]
        static extern int BitBlt(IntPtr hDC, int x, int y, int nWidth, int nHeight, IntPtr hSrcDC,
            int xSrc, int ySrc, int dwRop);

        /// <summary>
        /// Returns the handle of the window with keyboard focus in the calling thread's message
        /// queue, or zero if there is none; used by GetFocusedControl.
        /// </summary>
        [DllImport("user32.dll")]
        static extern IntPtr GetFocus();

        /// <summary>
        /// Converts the current cursor position from screen to this control's client coordinates;
        /// the result can be negative or lie outside the client area.
        /// </summary>
        public static Point E2XLocalMousePosition(this Control c)
        {
            return c.PointToClient(Control.MousePosition);
        }

        /// <summary>
        /// Tests against the client rectangle, so the cursor over borders or other non-client parts
        /// counts as outside.
        /// </summary>
        public static bool E2XContainsMouse(this Control c)
        {
            return c.ClientRectangle.Contains(c.PointToClient(Control.MousePosition));
        }

        /// <summary>
        /// Maps a read-only request onto each supported control kind. The IReadOnlyControllable
        /// test comes first, so custom controls that also derive from a listed type use their own
        /// ReadOnly. Combo boxes, check boxes and other buttons have no read-only mode and are
        /// disabled instead; any other control type is left unchanged.
        /// </summary>
        public static void SetReadOnly(Control c, bool yReadOnly)
        {
            if (c is IReadOnlyControllable)
            {
                (c as IReadOnlyControllable).ReadOnly = yReadOnly;
            }
            else if (c is TextBoxBase)
            {
                (c as TextBoxBase).ReadOnly = yReadOnly;
            }
            else if (c is UpDownBase)
            {
                (c as UpDownBase).ReadOnly = yReadOnly;
            }
            else if (c is ComboBox)
            {
                (c as ComboBox).Enabled = !yReadOnly;
            }
            else if (c is CheckBox)
            {
                (c as CheckBox).Enabled = !yReadOnly;
            }
            else if (c is ButtonBase)
            {
                (c as ButtonBase).Enabled = !yReadOnly;
            }
        }

        /// <summary>
        /// Uses the same order of type tests as SetReadOnly: ReadOnly is read where it exists, and
        /// a disabled combo box or button reports Yes. Any other control type gives Undefined, so
        /// callers can tell an unsupported control from an editable one.
        /// </summary>
        public static Common.ThreeState IsReadOnly(Control c)
        {
            Common.ThreeState result = Common.ThreeState.Undefined;
            if (c is IReadOnlyControllable)
            {
                result = (c as IReadOnlyControllable).ReadOnly ? Common.ThreeState.Yes : Common.ThreeState.No;
            }
            else if (c is TextBoxBase)
            {
                result = (c as TextBoxBase).ReadOnly ? Common.ThreeState.Yes : Common.ThreeState.No;
            }
            else if (c is UpDownBase)
            {
                result = (c as UpDownBase).ReadOnly ? Common.ThreeState.Yes : Common.ThreeState.No;
            }
            else if (c is ComboBox)
            {
                result = (c as ComboBox).Enabled ? Common.ThreeState.No : Common.ThreeState.Yes;
            }
            else if (c is CheckBox)
            {
                result = (c as CheckBox).Enabled ? Common.ThreeState.No : Common.ThreeState.Yes;
            }
            else if (c is ButtonBase)
            {
                result = (c as ButtonBase).Enabled ? Common.ThreeState.No : Common.ThreeState.Yes;
            }
            return result;
        }

        /// <summary>
        /// Expand flags enum to an array.<br />
        /// </summary>
        public static T[] ExpandFlagsEnum<T>(T yFlagsEnum)
            where T : Enum
        {
            List<T> list = new List<T>();
            // Enum.GetValues yields every declared member, including combined ones and any zero
            // member. HasFlag of a zero value is always true, so a zero member such as None always
            // appears. Example: members A=1, B=2, AB=3 and the value A|B give A, B and AB, plus
            // the zero member if one is declared.
            foreach (Enum flagValue in Enum.GetValues(yFlagsEnum.GetType()))
            {
                if (yFlagsEnum.HasFlag(flagValue))
                {
                    list.Add((T)flagValue);
                }
            }
            return list.ToArray();
        }

        /// <summary>
        /// Compress flags enum array to a flags enum.<br />
        /// </summary>
        public static T CompressFlagsEnum<T>(T[] yFlags)
            where T : Enum
        {
            // Starts from zero, so an empty array yields the enum value 0 even if no member is
            // declared with it.
            ulong bits = 0uL;
            foreach (T val in yFlags)
            {
                // Values are ORed, so a duplicate or a combined flag with its parts counts once.
                bits |= Convert.ToUInt64(val);
            }
            // Enum.ToObject turns the accumulated bits back into T; a bit pattern without a named
            // member is still returned as an unnamed value.
            return (T)Enum.ToObject(typeof(T), bits);
        }

        /// <summary>
        /// Walks the whole tree, yControl included, and gives each IE2KBoldFontConsumer that asks
        /// for Bold a bold variant of its font from E2KGUIManager.FontCache. Controls whose font is
        /// already bold are skipped, so repeated calls fetch no further fonts.
        /// </summary>
        public static void ServeBoldFontConsumer(Control yControl)
        {
            IEnumerable<Control> controlsRecursive = GetControlsRecursive(yControl);
            foreach (Control item in controlsRecursive)
            {
                if (item is IE2KBoldFontConsumer && (item as IE2KBoldFontConsumer)!.Bold && !(item as IE2KBoldFontConsumer)!.Font.Style.HasFlag(FontStyle.Bold))
                {
                    (item as IE2KBoldFontConsumer)!.Font = E2KGUIManager.FontCache.GetFont((item as IE2KBoldFontConsumer)!.Font, FontStyle.Bold);
                }
            }
        }

        /// <summary>
        /// Pushes the top-most setting to every IE2KTopMostConsumer in the tree, the root included.
        /// </summary>
        public static void ServeTopMostConsumer(Control yControl, bool yTopMost)
        {
            IEnumerable<Control> controlsRecursive = GetControlsRecursive(yControl);
            foreach (Control item in controlsRecursive)
            {
                if (item is IE2KTopMostConsumer)
                {
                    (item as IE2KTopMostConsumer)!.SetTopMost(yTopMost);
                }
            }
        }

        /// <summary>
        /// Same walk as the Control overload; C# picks this one when the argument's static type is
        /// Form.
        /// </summary>
        public static void ServeTopMostConsumer(Form yForm, bool yTopMost)
        {
            IEnumerable<Control> controlsRecursive = GetControlsRecursive(yForm);
            foreach (Control item in controlsRecursive)
            {
                if (item is IE2KTopMostConsumer)
                {
                    (item as IE2KTopMostConsumer)!.SetTopMost(yTopMost);
                }
            }
        }

        /// <summary>
        /// Index in the parent's Controls collection, where 0 is the front of the z-order; -1 when
        /// the control has no parent.
        /// </summary>
        public static int GetZOrder(this Control yControl)
        {
            return yControl.Parent?.Controls.GetChildIndex(yControl) ?? (-1);
        }

        /// <summary>
        /// Does nothing when the control has no parent.
        /// </summary>
        public static void SetZOrder(this Control yControl, int yIndex)
        {
            yControl.Parent?.Controls.SetChildIndex(yControl, yIndex);
        }

        /// <summary>
        /// The comparison is only made between siblings, where a smaller child index lies further
        /// in front. Controls with different parents, or without a parent, give false.
        /// </summary>
        public static bool IsZOrderInFront(this Control yControl, Control yOther)
        {
            if (yControl.Parent != null && object.ReferenceEquals(yControl.Parent, yOther.Parent))
            {
                return yControl.GetZOrder() < yOther.GetZOrder();
            }
            return false;
        }

        /// <summary>
        /// Plain negation, so it also returns true for controls that are not siblings and for a
        /// control compared with itself.
        /// </summary>
        public static bool IsZOrderBehind(this Control yControl, Control yOther)
        {
            return !yControl.IsZOrderInFront(yOther);
        }

        /// <summary>
        /// Records the child index before Visible changes and moves the control back there if the
        /// index differs afterwards. Without a parent GetZOrder returns -1 and no restore is tried.
        /// </summary>
        public static void SetVisiblePreserveZOrder(this Control yControl, bool yVisible)
        {
            int zOrder = yControl.GetZOrder();
            yControl.Visible = yVisible;
            if (yControl.Parent != null)
            {
                int zOrder2 = yControl.GetZOrder();
                if (zOrder != zOrder2)
                {
                    yControl.SetZOrder(zOrder);
                }
            }
        }

        /// <summary>
        /// Both indices are read before any move. Example: children [p, A, q, B] with A at 1 and B
        /// at 3. Moving B to 1 gives [p, B, A, q]; moving A to 3 then gives [p, B, q, A], so A and
        /// B trade places and q keeps index 2. Returns false without changes when the controls are
        /// not siblings.
        /// </summary>
        public static bool SwapZOrderWith(this Control yControl, Control yOther)
        {
            if (yControl.Parent != null && object.ReferenceEquals(yControl.Parent, yOther.Parent))
            {
                int zOrder = yControl.GetZOrder();
                int zOrder2 = yOther.GetZOrder();
                yControl.Parent.Controls.SetChildIndex(yOther, zOrder);
                yControl.Parent.Controls.SetChildIndex(yControl, zOrder2);
                return true;
            }
            return false;
        }

        /// <summary>
        /// The result is null when no window has focus for the calling thread or the handle belongs
        /// to no control that Control.FromHandle knows.
        /// </summary>
        public static Control? GetFocusedControl()
        {
            Control? result = null;
            IntPtr focus = GetFocus();
            if (focus != IntPtr.Zero)
            {
                result = Control.FromHandle(focus);
            }
            return result;
        }

        /// <summary>
        /// Builds a flat pre-order list at once: the control itself first, then each child followed
        /// by its own descendants. Recursion depth equals tree depth, and the list is a snapshot
        /// that later changes to the tree do not affect.
        /// </summary>
        public static IEnumerable<Control> GetControlsRecursive(Control yControl)
        {
            List<Control> list = new List<Control>();
            list.Add(yControl);
            foreach (Control control in yControl.Controls)
            {
                list.AddRange(GetControlsRecursive(control));
            }
            return list;
        }

        /// <summary>
        /// Find the first parent control of the desired type.
        /// </summary>
        public static T FindParent<T>(Control yControl)
        {
            // The search starts at the parent, so the control itself is never returned even if it
            // is a T. Reaching the top without a match returns default(T), which is null for
            // reference types.
            if (yControl.Parent == null)
            {
                return default(T)!;
            }
            else if (yControl.Parent is T)
            {
                return (T)(object)yControl.Parent;
            }
            else
            {
                return FindParent<T>(yControl.Parent);
            }
        }

        /// <summary>
        /// Find the first form this control is contained in.
        /// </summary>
        public static Form? FindParentForm(Control yControl)
        {
            // Returns the nearest enclosing Form, so a form nested in another form wins over the
            // outer one; a form passed in is never returned itself.
            if (yControl.Parent == null)
            {
                return null;
            }
            else if (yControl.Parent is Form)
            {
                return (Form)(object)yControl.Parent;
            }
            else
            {
                return FindParentForm(yControl.Parent);
            }
        }

        /// <summary>
        /// Returns an array of typed controls that are directly contained in given control
        /// </summary>
        public static T[] GetControlsArray<T>(Control yControl)
        {
            // Only direct children are checked, in collection order; grandchildren are ignored.
            List<T> list = new List<T>();
            foreach (object control in yControl.Controls)
            {
                if (control is T)
                {
                    list.Add((T)control);
                }
            }
            return list.ToArray();
        }

        /// <summary>
        /// Returns a control by name that is contained directly in given Control, or null if not found.
        /// </summary>
        public static Control? GetControlByName(Control yControl, string yName)
        {
            // The name comparison is exact and case-sensitive, and the first matching direct child
            // wins.
            foreach (Control control in yControl.Controls)
            {
                if (control.Name == yName)
                {
                    return control;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns a control by name that is contained directly in given Control, or null if not found or not of given type.
        /// </summary>
        public static T GetControlByName<T>(Control yControl, string yName)
            where T : Control
        {
            // Stops at the first child with the name even if it is not a T; the cast then yields
            // null instead of searching on.
            foreach (Control control in yControl.Controls)
            {
                if (control.Name == yName)
                {
                    return (control as T)!;
                }
            }
            return default(T)!;
        }

        /// <summary>
        /// Instantiates an array of controls which are directly contained in given Control.<br />
        /// Exclude set of specified controls that should not be added.<br />
        /// </summary>
        public static Control[] GetControlsArray(Control yControl, params Control[] yExclude)
        {
            // With nothing to exclude the snapshot is returned as is; otherwise each child is
            // checked against the exclusion list and kept only when it is not in it.
            if (yExclude.Length == 0)
            {
                return yControl.Controls.ToArray();
            }
            List<Control> list = new List<Control>();
            List<Control> excluded = new List<Control>(yExclude);
            Control[] array = yControl.Controls.ToArray();
            foreach (Control control in array)
            {
                if (!excluded.Contains(control))
                {
                    list.Add(control);
                }
            }
            return list.ToArray();
        }

        /// <summary>
        /// Same as GetControlsArray except that you get a List instead of Array
        /// </summary>
        public static List<Control> GetControlsList(Control yControl, params Control[] yExclude)
        {
            // Same filtering as GetControlsArray; both branches copy from a snapshot, so the
            // returned list is independent of yControl.Controls.
            List<Control> list = new List<Control>();
            if (yExclude.Length != 0)
            {
                List<Control> excluded = new List<Control>(yExclude);
                Control[] array = yControl.Controls.ToArray();
                foreach (Control control in array)
                {
                    if (!excluded.Contains(control))
                    {
                        list.Add(control);
                    }
                }
            }
            else
            {
                foreach (Control item in yControl.Controls.ToArray())
                {
                    list.Add(item);
                }
            }
            return list;
        }

        /// <summary>
        /// Get rid of some controls element.<br />
        /// Dispose them explicitly (a good idea also in terms of GCs).
        /// </summary>
        public static void ClearAndDisposeContainedControls(Control yControl, params Control[] yExclude)
        {
            // A snapshot is taken first because removing from Controls while enumerating it would
            // disturb the loop. Each child not in yExclude is removed before it is disposed. An
            // exception stops the loop and is only logged, so children after the failing one stay
            // in place and the caller is not told.
            try
            {
                List<Control> list = new List<Control>(yExclude);
                Control[] controlsArray = GetControlsArray(yControl);
                foreach (Control control in controlsArray)
                {
                    if (!list.Contains(control))
                    {
                        yControl.Controls.Remove(control);
                        control.Dispose();
                    }
                }
            }
            catch (Exception yHit)
            {
                Common.DebugLogE.WriteLine(new Common.Exceptions.ExceptionInfo(yHit));
            }
        }

        public static System.Drawing.Color GetColorAt(System.Drawing.Point yScreenLocation)
        {
            System.Drawing.Color result = System.Drawing.Color.Empty;
            using (Bitmap bitmap = new Bitmap(1, 1, PixelFormat.Format32bppArgb))
            {
                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    // Graphics.FromHwnd with a zero handle gives a device context for the whole
                    // screen, so yScreenLocation is in screen coordinates.
                    using (Graphics graphics2 = Graphics.FromHwnd(IntPtr.Zero))
                    {
                        IntPtr hdc = graphics2.GetHdc();
                        // 0xCC0020 is the GDI SRCCOPY raster operation, which copies the source
                        // pixel unchanged into pixel (0, 0) of the bitmap.
                        BitBlt(graphics.GetHdc(), 0, 0, 1, 1, hdc, yScreenLocation.X, yScreenLocation.Y, 0xCC0020);
                        // Each HDC is released before its Graphics is disposed, and the pixel is
                        // read only after the drawing surface is closed.
                        graphics.ReleaseHdc();
                        graphics2.ReleaseHdc();
                    }
                }
                result = bitmap.GetPixel(0, 0);
            }
            return result;
        }

        /// <summary>
        /// Follows the Owner chain upward and returns the first form that has no owner; an unowned
        /// form returns itself.
        /// </summary>
        public static Form GetLowestOwnerForm(Form yForm)
        {
            if (yForm.Owner == null)
            {
                return yForm;
            }
            return GetLowestOwnerForm(yForm.Owner);
        }

        /// <summary>
        /// A heuristic: the control counts as visible when the parent's GetChildAtPoint finds it at
        /// its top-left corner or, failing that, at its top-right corner. Example: a 50-pixel-wide
        /// control whose origin maps to (10, 5) in parent client coordinates is tested at (10, 5)
        /// and (59, 5). A control of zero size or without a parent gives false, and so does one
        /// covered at both corners.
        /// </summary>
        public static bool IsReallyVisible(Control yControl)
        {
            if (yControl.Bounds.Size.IsEmpty)
            {
                return false;
            }
            if (yControl.Parent != null)
            {
                Control parent = yControl.Parent;
                Point point = parent.PointToClient(yControl.PointToScreen(System.Drawing.Point.Empty));
                if (parent.GetChildAtPoint(point) == yControl)
                {
                    return true;
                }
                point = new System.Drawing.Point(point.X + yControl.Width - 1, point.Y);
                if (parent.GetChildAtPoint(point) == yControl)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Builds a dotted path of the ancestors only, outermost first, by prepending each parent's
        /// name while climbing. With yBreakOnParentForm the climb stops after the first Form.
        /// Example: form1 holding groupBox1 holding textBox1 gives "form1.groupBox1" for textBox1,
        /// and a control without a parent gives an empty string.
        /// </summary>
        public static string GetParentsName(Control yControl, bool yBreakOnParentForm = true)
        {
            string text = "";
            if (yControl.Parent != null)
            {
                while (yControl.Parent != null)
                {
                    // The separator is added only once text is non-empty, so no trailing dot
                    // appears.
                    text = GetControlName(yControl.Parent) + ((text == "") ? "" : ".") + text;
                    yControl = yControl.Parent;
                    if (yBreakOnParentForm && yControl is Form)
                    {
                        break;
                    }
                }
            }
            return text;
        }

        /// <summary>
        /// E.g.: "myGroupBox.MyField"
        /// </summary>
        public static string GetFullName(Control yControl, bool yBreakOnParentForm = true)
        {
            // Like GetParentsName but starts with the control's own name, so the path ends with
            // it; the form1 example gives "form1.groupBox1.textBox1".
            string text = GetControlName(yControl);
            if (yControl.Parent != null)
            {
                while (yControl.Parent != null)
                {
                    text = GetControlName(yControl.Parent) + "." + text;
                    yControl = yControl.Parent;
                    if (yBreakOnParentForm && yControl is Form)
                    {
                        break;
                    }
                }
            }
            return text;
        }

        /// <summary>
        /// Same climb as GetParentsName but joins the short type names of the ancestors, e.g.
        /// "Form1.GroupBox" for a text box in a group box on a form of type Form1.
        /// </summary>
        public static string GetParentsTypeName(Control yControl, bool yBreakOnParentForm = true)
        {
            string text = "";
            if (yControl.Parent != null)
            {
                while (yControl.Parent != null)
                {
                    text = yControl.Parent.GetType().Name + ((text == "") ? "" : ".") + text;
                    yControl = yControl.Parent;
                    if (yBreakOnParentForm && yControl is Form)
                    {
                        break;
                    }
                }
            }
            return text;
        }

        /// <summary>
        /// Formats a control for diagnostics. A non-empty prefix gets a colon appended. Null gives
        /// the prefix followed by "Null", e.g. "src:Null". A control with an empty Name gives two
        /// single quotes and its full type name in parentheses, such as
        /// "''(System.Windows.Forms.Panel)", so unnamed controls stay distinguishable; otherwise
        /// the name is used.
        /// </summary>
        public static string GetControlName(Control? yControl, string yPrefix = "")
        {
            if (yPrefix != "")
            {
                yPrefix += ":";
            }
            if (yControl == null)
            {
                return string.Format(yPrefix + "Null");
            }
            if (yControl.Name == "")
            {
                return string.Format(string.Format("{0}''({1})", yPrefix, yControl.GetType()));
            }
            return string.Format(yPrefix + yControl.Name);
        }

        /// <summary>
        /// Converts a point in virtual-screen coordinates to coordinates relative to the monitor
        /// that contains it. Example: a second monitor whose bounds start at (1920, 0) maps (2000,
        /// 100) to (80, 100). The first screen in Screen.AllScreens that contains the point is
        /// used, and a point on no monitor is returned unchanged.
        /// </summary>
        public static System.Drawing.Point GetMousePostionOnScreen(System.Drawing.Point yPosition)
        {
            Screen[] allScreens = Screen.AllScreens;
            foreach (Screen screen in allScreens)
            {
                if (screen.Bounds.Contains(yPosition))
                {
                    yPosition.X -= screen.Bounds.Left;
                    yPosition.Y -= screen.Bounds.Top;
                    return yPosition;
                }
            }
            return yPosition;
        }

        /// <summary>
        /// Returns the small icon that ControlHelpers.GetFileIcon supplies for an extension, as a
        /// 16x16 image. The extension is normalized first, and an empty temporary file with that
        /// extension exists during the lookup; the finally block deletes it even when fetching the
        /// icon throws.
        /// </summary>
        public static Image GetSmallImageByIcon(string yExtension)
        {
            yExtension = Common.FileHelper.EnsureValidExtension(yExtension);
            string tempFileName = GetTempFileName(yExtension);
            try
            {
                using Icon icon = ControlHelpers.GetFileIcon(yExtension, IconSize.Small);
                using ImageList il = new ImageList();
                // The icon passes through an ImageList with 32-bit colour depth, which keeps
                // per-pixel alpha, and the image is taken out before the using declarations
                // dispose the list and the icon.
                il.ColorDepth = ColorDepth.Depth32Bit;
                il.ImageSize = new Size(16, 16);
                il.Images.Add(icon);
                return il.Images[0];
            }
            finally
            {
                if (File.Exists(tempFileName))
                {
                    File.Delete(tempFileName);
                }
            }
        }

        /// <summary>
        /// Large counterpart of GetSmallImageByIcon, producing a 32x32 image with the same
        /// temporary file handling.
        /// </summary>
        public static Image GetLargeImageByIcon(string yExtension)
        {
            yExtension = Common.FileHelper.EnsureValidExtension(yExtension);
            string tempFileName = GetTempFileName(yExtension);
            try
            {
                using Icon icon = ControlHelpers.GetFileIcon(yExtension, IconSize.Large);
                using ImageList il = new ImageList();
                il.ColorDepth = ColorDepth.Depth32Bit;
                il.ImageSize = new Size(32, 32);
                il.Images.Add(icon);
                return il.Images[0];
            }
            finally
            {
                if (File.Exists(tempFileName))
                {
                    File.Delete(tempFileName);
                }
            }
        }

        /// <summary>
        /// Creates an empty file with a random name and the given extension in the temp folder and
        /// returns its path. FileMode.CreateNew throws IOException when the name already exists, so
        /// a clash just tries a new name; on the tenth failure the last IOException is wrapped and
        /// rethrown. Any other IOException, such as from an unwritable folder, also counts as a
        /// try.
        /// </summary>
        private static string GetTempFileName(string yExtension)
        {
            int attempts = 0;
            while (true)
            {
                string tempFileName = Path.GetRandomFileName();
                tempFileName = Path.ChangeExtension(tempFileName, yExtension);
                tempFileName = Path.Combine(Path.GetTempPath(), tempFileName);
                try
                {
                    using (new FileStream(tempFileName, FileMode.CreateNew))
                    {
                    }
                    return tempFileName;
                }
                catch (IOException ex)
                {
                    if (++attempts == 10)
                    {
                        throw new IOException("No unique temporary file name is available.", ex);
                    }
                    continue;
                }
            }
        }

        /// <summary>
        /// Copies the collection into an array so callers can add, remove or dispose controls while
        /// iterating the copy.
        /// </summary>
        public static Control[] ToArray(this Control.ControlCollection yControls)
        {
            List<Control> list = new List<Control>();
            foreach (Control control in yControls)
            {
                list.Add(control);
            }
            return list.ToArray();
        }

        /// <summary>
        /// Smallest Left among all direct children, visible or not; an empty collection gives 0,
        /// the same as a child at 0.
        /// </summary>
        public static int GetMinimumLeft(this Control.ControlCollection yControls)
        {
            int? minLeft = null;
            Control[] array = yControls.ToArray();
            foreach (Control control in array)
            {
                if (minLeft.HasValue)
                {
                    if (control.Left < minLeft)
                    {
                        minLeft = control.Left;
                    }
                }
                else
                {
                    minLeft = control.Left;
                }
            }
            return minLeft ?? 0;
        }

        /// <summary>
        /// Largest Right among the children. With yRespectDockStyle only controls docked Left or
        /// not docked count, so Top, Bottom, Right and Fill are ignored. Visibility is not checked,
        /// and 0 is returned when no control qualifies.
        /// </summary>
        public static int GetMaximumRight(this Control.ControlCollection yControls, bool yRespectDockStyle = false)
        {
            int? maxRight = null;
            Control[] array = yControls.ToArray();
            foreach (Control control in array)
            {
                if (yRespectDockStyle && control.Dock != DockStyle.Left && control.Dock != DockStyle.None)
                {
                    continue;
                }
                if (maxRight.HasValue)
                {
                    if (control.Right > maxRight)
                    {
                        maxRight = control.Right;
                    }
                }
                else
                {
                    maxRight = control.Right;
                }
            }
            return maxRight ?? 0;
        }

        /// <summary>
        /// Smallest Top among the children. With yRespectVisible a child is skipped when its own
        /// visible flag is off, read through PELMETRADirectVisible rather than Visible, so children
        /// of a hidden parent still count. Returns 0 when none qualify.
        /// </summary>
        public static int GetMinimumTop(this Control.ControlCollection yControls, bool yRespectVisible = true)
        {
            int? minTop = null;
            Control[] array = yControls.ToArray();
            foreach (Control control in array)
            {
                if (yRespectVisible && !control.PELMETRADirectVisible())
                {
                    continue;
                }
                if (minTop.HasValue)
                {
                    if (control.Top < minTop)
                    {
                        minTop = control.Top;
                    }
                }
                else
                {
                    minTop = control.Top;
                }
            }
            return minTop ?? 0;
        }

        /// <summary>
        /// Largest Bottom among the children, filtered first by dock style (only Top or None with
        /// yRespectDockStyle) and then by the child's own visible flag. Returns 0 when none
        /// qualify.
        /// </summary>
        public static int GetMaximumBottom(this Control.ControlCollection yControls, bool yRespectVisible = true, bool yRespectDockStyle = false)
        {
            int? maxBottom = null;
            Control[] array = yControls.ToArray();
            foreach (Control control in array)
            {
                if (yRespectDockStyle && control.Dock != DockStyle.Top && control.Dock != DockStyle.None)
                {
                    continue;
                }
                if (yRespectVisible && !control.PELMETRADirectVisible())
                {
                    continue;
                }
                if (maxBottom.HasValue)
                {
                    if (control.Bottom > maxBottom)
                    {
                        maxBottom = control.Bottom;
                    }
                }
                else
                {
                    maxBottom = control.Bottom;
                }
            }
            return maxBottom ?? 0;
        }

        /// <summary>
        /// Total height taken by children docked Top or Bottom. Example: a visible 30-pixel top
        /// strip and a visible 20-pixel bottom strip give 50; a hidden one is left out unless
        /// yRespectVisible is false.
        /// </summary>
        public static int GetHeightDockedVertical(this Control.ControlCollection yControls, bool yRespectVisible = true)
        {
            int height = 0;
            Control[] array = yControls.ToArray();
            foreach (Control control in array)
            {
                if (!yRespectVisible || control.PELMETRADirectVisible())
                {
                    DockStyle dock = control.Dock;
                    if (dock == DockStyle.Top || dock == DockStyle.Bottom)
                    {
                        height += control.Height;
                    }
                }
            }
            return height;
        }

        /// <summary>
        /// Horizontal counterpart: sums the widths of children docked Left or Right, with the same
        /// visibility filter.
        /// </summary>
        public static int GetWidthDockedHorizontal(this Control.ControlCollection yControls, bool yRespectVisible = true)
        {
            int width = 0;
            Control[] array = yControls.ToArray();
            foreach (Control control in array)
            {
                if (!yRespectVisible || control.PELMETRADirectVisible())
                {
                    DockStyle dock = control.Dock;
                    if (dock == DockStyle.Left || dock == DockStyle.Right)
                    {
                        width += control.Width;
                    }
                }
            }
            return width;
        }

        /// <summary>
        /// Signature matching the static point helpers below, with the control first, so they can
        /// re-invoke themselves on the UI thread.
        /// </summary>
        private delegate System.Drawing.Point PointToPointDelegate(Control yControl, System.Drawing.Point p);

        /// <summary>
        /// From a thread other than the one that owns the handle, the same method runs through
        /// Invoke, which blocks until the UI thread returns the converted point; on the owning
        /// thread the conversion is direct.
        /// </summary>
        public static System.Drawing.Point PointToClientThreadSafe(this Control yControl, System.Drawing.Point p)
        {
            if (yControl.InvokeRequired)
            {
                return (System.Drawing.Point)yControl.Invoke(new PointToPointDelegate(PointToClientThreadSafe), yControl, p);
            }
            else
            {
                return yControl.PointToClient(p);
            }
        }

        /// <summary>
        /// Screen counterpart of PointToClientThreadSafe with the same marshaling, but not declared
        /// as an extension method.
        /// </summary>
        public static System.Drawing.Point PointToScreenThreadSafe(Control yControl, System.Drawing.Point p)
        {
            if (yControl.InvokeRequired)
            {
                return (System.Drawing.Point)yControl.Invoke(new PointToPointDelegate(PointToScreenThreadSafe), yControl, p);
            }
            else
            {
                return yControl.PointToScreen(p);
            }
        }

        /// <summary>
        /// Looks up the non-public Control.GetState(int) once and caches it.
        /// </summary>
        private static MethodInfo? DetermineGetStateMI()
        {
            // The lookup is by name with a single int parameter; if nothing is found the cache
            // stays null and each later call repeats the lookup.
            if (_miGetState == null)
            {
                _miGetState = typeof(Control).GetMethod("GetState", BindingFlags.Instance | BindingFlags.NonPublic, null, new Type[] { typeof(int) }, null);
            }
            return _miGetState;
        }

        /// <summary>
        /// Reads the control's own visible flag via reflection, regardless of the visibility of its parents.
        /// </summary>
        /// <param name="yControl"></param>
        /// <param name="yDirectVisible"></param>
        /// <returns>False if the state could not be determined; yDirectVisible is false then.</returns>
        public static bool PELMETRATryGetDirectVisibleState(this Control yControl, out bool yDirectVisible)
        {
            yDirectVisible = false;
            switch (yControl.PELMETRADirectVisibleState())
            {
                case Common.XMLBoolean.Undefined:
                    {
                        return false;
                    }

                case Common.XMLBoolean.TrueWire:
                    {
                        yDirectVisible = true;
                        return true;
                    }

                case Common.XMLBoolean.FalseWire:
                    {
                        yDirectVisible = false;
                        return true;
                    }

                default:
                    {
                        return false;
                    }
            }
        }

        public static Common.XMLBoolean PELMETRADirectVisibleState(this Control yControl)
        {
            // Calls GetState with STATE_VISIBLE. A missing method or a result that is not a bool
            // gives Undefined; an exception thrown by Invoke reaches the caller.
            MethodInfo? methodInfo = DetermineGetStateMI();
            if (methodInfo != null)
            {
                object? result = methodInfo.Invoke(yControl, new object[]
                {
                STATE_VISIBLE
                });
                if (result is bool)
                {
                    bool visible = (bool)result;
                    if (!visible)
                    {
                        return Common.XMLBoolean.FalseWire;
                    }
                    return Common.XMLBoolean.TrueWire;
                }
            }
            return Common.XMLBoolean.Undefined;
        }

        public static bool PELMETRADirectVisible(this Control yControl)
        {
            // Undefined counts as hidden, so with yRespectVisible the layout measures skip every
            // control when the reflected lookup fails.
            return yControl.PELMETRADirectVisibleState() switch
            {
                Common.XMLBoolean.Undefined => false,
                Common.XMLBoolean.TrueWire => true,
                Common.XMLBoolean.FalseWire => false,
                _ => false,
            };
        }

        /// <summary>
        /// Makes the editable controls in the tree read-only. Tool strips, tool strip panels and
        /// menu strips are skipped together with all their children. Tab controls, tab pages,
        /// panels and their subclasses, group boxes, user controls, forms and plain labels stay
        /// unchanged, but their children are still visited; link labels count as editable although
        /// they are labels. Editable controls get ReadOnly where they have it and are disabled
        /// otherwise, and their children are visited too.
        /// </summary>
        public static void PELMETRASetReadOnlyRecursive(Control? c, List<Control>? yControlsHandled = null)
        {
            if (c == null)
            {
                return;
            }
            if (c is ToolStrip || c is ToolStripPanel || c is MenuStrip)
            {
                return;
            }
            if ((!(c is TabControl) && !(c is TabPage) && !(c is Panel) && !(c is GroupBox) && !(c is UserControl) && !(c is Form) && !(c is Label)) || c is LinkLabel || c is Labels.PELMETRALinkLabel)
            {
                if (c is IReadOnlyControllable)
                {
                    (c as IReadOnlyControllable).ReadOnly = true;
                }
                else if (c is TextBoxBase)
                {
                    (c as TextBoxBase).ReadOnly = true;
                }
                else
                {
                    c.Enabled = false;
                }
                // Only the controls that were actually changed are recorded. This lets
                // PELMETRAUndoReadOnlyRecursive restore exactly those controls and leave containers and
                // skipped strips untouched.
                yControlsHandled?.Add(c);
            }
            foreach (Control item in c.Controls)
            {
                // Skips null entries and a control listed as its own child, so the recursion
                // cannot loop on itself directly.
                if (item != null && !object.ReferenceEquals(item, c))
                {
                    PELMETRASetReadOnlyRecursive(item, yControlsHandled);
                }
            }
        }

        /// <summary>
        /// Reverses PELMETRASetReadOnlyRecursive for each recorded control, setting ReadOnly to
        /// false or Enabled to true whatever the control had before. The list is cleared
        /// afterwards, so a second call changes nothing.
        /// </summary>
        public static void PELMETRAUndoReadOnlyRecursive(List<Control>? yControlsToHandle)
        {
            if (yControlsToHandle == null)
            {
                return;
            }
            foreach (Control item in yControlsToHandle)
            {
                if (item is IReadOnlyControllable)
                {
                    (item as IReadOnlyControllable).ReadOnly = false;
                }
                else if (item is TextBoxBase)
                {
                    (item as TextBoxBase).ReadOnly = false;
                }
                else
                {
                    item.Enabled = true;
                }
            }
            yControlsToHandle.Clear();
        }
    }
}
