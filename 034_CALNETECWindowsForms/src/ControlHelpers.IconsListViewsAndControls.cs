using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using SIO = System.IO;

using Microsoft.Win32;


using CALNETEC.Common;
using CALNETEC.Common.Exceptions;



namespace CALNETEC.Windows.Forms
{
    public partial class ControlHelpers
    {
        #region Icon-Methoden
        #pragma warning disable 1591
        /// <summary>
        /// Flag values for SHGetFileInfo. SHGFI_LARGEICON is zero, so OR-ing it in changes nothing.
        /// The shell returns the large icon whenever SHGFI_SMALLICON is absent.
        /// </summary>
        private enum SHGFI : uint
        {
            SHGFI_ICON = 0x000000100,
            SHGFI_DISPLAYNAME = 0x000000200,
            SHGFI_TYPENAME = 0x000000400,
            SHGFI_ATTRIBUTES = 0x000000800,
            SHGFI_ICONLOCATION = 0x000001000,
            SHGFI_EXETYPE = 0x000002000,
            SHGFI_SYSICONINDEX = 0x000004000,
            SHGFI_LINKOVERLAY = 0x000008000,
            SHGFI_SELECTED = 0x000010000,
            SHGFI_ATTR_SPECIFIED = 0x000020000,
            SHGFI_LARGEICON = 0x000000000,
            SHGFI_SMALLICON = 0x000000001,
            SHGFI_OPENICON = 0x000000002,
            SHGFI_SHELLICONSIZE = 0x000000004,
            SHGFI_PIDL = 0x000000008,
            SHGFI_USEFILEATTRIBUTES = 0x000000010,
            SHGFI_ADDOVERLAYS = 0x000000020,
            SHGFI_OVERLAYINDEX = 0x000000040,
        };

        private const uint FILE_ATTRIBUTE_NORMAL = 0;




        /// <summary>
        /// SetLastError is off, so Marshal.GetLastWin32Error tells nothing about these calls.
        /// </summary>
        [DllImport("Shell32.dll", SetLastError = false)]
        static extern IntPtr SHGetFileInfo(
            string pszPath, 
            uint dwFileAttributes, 
            ref SHFILEINFO psfi, 
            uint cbFileInfo, 
            SHGFI uFlags);

        [DllImport("User32.dll", SetLastError = false)]
        static extern int DestroyIcon(
            IntPtr hIcon
            );

        #pragma warning restore 1591

        /// <summary>
        /// Ermittelt den Shell-Icon zu einer Extension.
        /// </summary>
        /// <param name="yExtension">Extension mit oder ohne Punkt.</param>
        /// <param name="yIconSize">Gewünschte Icon-Größe.</param>
        public static Icon GetFileIcon(string yExtension, IconSize yIconSize)
        {
            // TrimStart removes every leading dot, so "txt", ".txt" and "..txt" all become
            // "Dummy.txt". The file need not exist because the lookup goes by name only. A null
            // extension throws here, outside any catch.
            return GetFileIconByFilePath("Dummy." + yExtension.TrimStart(new char[]{'.'}),yIconSize);
        }


        /// <summary>
        /// Ermittelt den Shell-Icon zu einem Dateipfad.
        /// </summary>
        /// <param name="yFilepath">Dateipfad.</param>
        /// <param name="yIconSize">Gewünschte Icon-Größe.</param>
        public static Icon GetFileIconByFilePath(string yFilepath, IconSize yIconSize)
        {
            Icon myReturnIcon = null;
            try
            {
                SHFILEINFO shFileInfo = default(SHFILEINFO);
                // SHGFI_USEFILEATTRIBUTES makes the shell answer from the name and the passed
                // attributes without opening the path. Paths that do not exist still get the icon
                // for their extension.
                SHGFI myFlags = SHGFI.SHGFI_ICON | SHGFI.SHGFI_USEFILEATTRIBUTES;
                if (yIconSize == IconSize.Small)
                    myFlags |= SHGFI.SHGFI_SMALLICON;
                else
                    myFlags |= SHGFI.SHGFI_LARGEICON;

                // get the icon
                IntPtr hIcon = SHGetFileInfo(yFilepath, 
                    FILE_ATTRIBUTE_NORMAL,
                    ref shFileInfo,
                    (uint) Marshal.SizeOf(shFileInfo),
                    myFlags
                    );

                // Icon.FromHandle does not take ownership of the shell handle. Cloning first gives
                // the returned icon its own copy, so the following DestroyIcon releases only the
                // shell's handle. Swapping the two lines would clone a destroyed handle.
                myReturnIcon = (Icon)Icon.FromHandle(shFileInfo.hIcon).Clone();
                DestroyIcon(shFileInfo.hIcon); 
            }
            catch (Exception ex)
            {
                // Any exception, including one from an unusable icon handle, is logged and turns
                // into a null result.
                DebugLog.WriteLine("Fehler:\r\n{0}",new ExceptionInfo(ex));
                myReturnIcon = null;
            }

            return myReturnIcon;
        }


        /// <summary>
        /// Ermittelt die Shell-Typinformationen zu einer Extension.
        /// </summary>
        /// <param name="yExtension">Extension mit oder ohne Punkt.</param>
        public static ShellFileTypeInfos GetFileTypeInfosByExtension(string yExtension)
        {
            // Same dot handling as GetFileIcon: all leading dots are stripped before "Dummy." is
            // prefixed.
            return GetFileTypeInfosByFilePath("Dummy." + yExtension.TrimStart (new char[] {'.'}));
        }


        /// <summary>
        /// Ermittelt die Shell-Typinformationen zu einem Dateipfad.
        /// </summary>
        /// <param name="yFilepath">Dateipfad in welchem die Extension angegeben ist.</param>
        public static ShellFileTypeInfos GetFileTypeInfosByFilePath(string yFilepath)
        {
            // The result is non-null unless an exception occurs, in which case the catch replaces
            // it with null.
            ShellFileTypeInfos myReturnWert = new ShellFileTypeInfos ();
            try
            {
    			SHFILEINFO shFileInfo = new SHFILEINFO();
                SHGFI myFlags = SHGFI.SHGFI_DISPLAYNAME | SHGFI.SHGFI_TYPENAME;
                // For an existing file the shell reads its real attributes. Otherwise only the
                // name counts, so type names also come back for paths that are not on disk.
                if (!SIO.File.Exists(yFilepath))
                    myFlags |= SHGFI.SHGFI_USEFILEATTRIBUTES;

                IntPtr hIcon = SHGetFileInfo(yFilepath, 
                    FILE_ATTRIBUTE_NORMAL,
                    ref shFileInfo,
                    (uint) Marshal.SizeOf(shFileInfo),
                    myFlags
                    );

                myReturnWert.FileDisplayName = shFileInfo.szDisplayName;
                myReturnWert.FileTypeName = shFileInfo.szTypeName;
            }
            catch (Exception ex)
            {
                DebugLog.WriteLine("Fehler:\r\n{0}",new ExceptionInfo(ex));
                myReturnWert = null;
            }

            return myReturnWert;
        }

        /// <summary>
        /// Erstellt aus der Bitmap einen Icon erstellen.
        /// Callerseitig beachten, dass der Icon dann im Code gespeichert werden muss und auch zu entsorgen ist mit ControlHelpers.DestroyNativeIcon!!!
        /// </summary>
        /// <param name="yBitmap">Die Bitmap.</param>
        /// <returns>Der Icon.</returns>
        public static Icon GetIconFromBitmap(Bitmap yBitmap)
        {
            Icon myReturnIcon = null;

            if (yBitmap != null)
            {
                // GetHicon creates a new native icon handle that no managed object owns.
                Icon myOriginalIcon = Icon.FromHandle(yBitmap.GetHicon());
                try
                {
                    // The clone is what the caller gets. The GetHicon handle can therefore be
                    // destroyed in the finally, which also runs if cloning throws.
                    myReturnIcon = myOriginalIcon.Clone() as Icon;
                }
                finally
                {
					DestroyNativeIcon (myOriginalIcon);
                }
            }

            return myReturnIcon;
        }

		/// <summary>
		/// Erstellt aus der Bitmap einen Icon erstellen.
		/// Achtung: Callerseitig beachten, dass der Icon dann im Code gespeichert werden muss und auch zu entsorgen ist mit ControlHelpers.DestroyNativeIcon!!!
		/// </summary>
		/// <param name="yImageList">ImageList</param>
		/// <param name="yImageIndex">Index innerhalb der ImageList</param>
		/// <returns>Der Icon oder null, wenn der Index falsch ist.</returns>
        public static Icon GetIconFromImageListAndDoNotForgetToDispose(ImageList yImageList, int yImageIndex)
        {
            Icon myReturnIcon = null;

            try
            {
                // A null list or an index outside 0..Count-1 returns null without touching the
                // list.
                if (yImageList != null && yImageIndex >= 0 && yImageIndex < yImageList.Images.Count)
                {
                    // An image that is not a Bitmap makes the cast yield null, and
                    // GetIconFromBitmap then returns null.
                    myReturnIcon = GetIconFromBitmap(yImageList.Images[yImageIndex] as Bitmap);
                }
            }
            catch (Exception ex)
            {
                DebugLog.WriteLine(ex.ToString ());
                myReturnIcon = null;
            }

            return myReturnIcon;
        }


        /// <summary>
        /// Gibt das native Handle des Icons frei.
        /// </summary>
        /// <param name="yIconToDestroy">Icon. Darf null sein.</param>
        public static void DestroyNativeIcon(Icon yIconToDestroy)
        {
			if (yIconToDestroy != null)
			{
				// Only the native handle is released. The Icon object itself is not disposed and
				// must not be drawn afterwards.
				DestroyIcon (yIconToDestroy.Handle);
			}
        }
        #endregion

        #region TreeListViews

        #region ListViews
        /// <summary>
        /// Die letzte Spalte des gegebenen ListViewcontrols wird automatisch auf die verbleibende Restbreite des Controls aufgezogen.
        /// VORTEIL: Die letzte Spalte hat immer automatisch die gleiche Höhe wie das ListView selbst.
        /// Grund: Canvas wird vollstädnig und auch im Ownerdrawing-Mode rundherum neu erzeut, sobald die Spaltenbreite sich ändert.
        /// Somit vollkommener Ersatz für FullRowSelect-Ownerdrawing-Versionen.
        /// Achtung: Selectionfarben werden im Ownerdrawing-Mode allerdings richtig gesetzt, sonst wird nur ein Teil gemalt!!!
        /// </summary>
        /// <param name="yListView"></param>
        /// <param name="yColumnIndexToExpand">Columns-Index der Spalte, welche bei nicht vorhandenem Platz aufgezogen werden soll.</param>
        public static void ResizeListViewColumn(ListView yListView, int yColumnIndexToExpand)
        {
            if (yListView.Columns.Count == 0)
                return;

            // Usable width is the control width minus both 3D borders, a vertical scrollbar and
            // one pixel. The scrollbar is subtracted whether shown or not. Example: 400 wide,
            // border 2, scrollbar 17 gives 400 - 4 - 17 - 1 = 378.
            int currentWidth = yListView.Width - SystemInformation.Border3DSize.Width*2 - SystemInformation.VerticalScrollBarWidth - 1;
            for (int i = 0; i < yListView.Columns.Count; i++)
            {
                // Alle anderen Columns von der gesamten Control-Breite abziehini.
                if (i != yColumnIndexToExpand)
                    currentWidth -= yListView.Columns[i].Width;
            }
            // Odd widths are rounded down to even. Example: 378 minus other columns of 100 and 81
            // leaves 197, which is set as 196.
            if (currentWidth%2 != 0)
                currentWidth--;
			
            try
            {
                // CreateGraphics, MeasureString and an out-of-range yColumnIndexToExpand all throw
                // inside this try and are only logged.
                using (Graphics g = yListView.CreateGraphics())
                {
                    // The column changes only when the remaining width exceeds its header text.
                    // Otherwise, including negative remainders, it keeps its current width.
                    if (currentWidth > g.MeasureString(yListView.Columns[yColumnIndexToExpand].Text,yListView.Font).Width)
                    {
                        yListView.Columns[yColumnIndexToExpand].Width = currentWidth;
                    }
                }
            }
            catch (Exception ex)
            {
                DebugLog.WriteLine(new ExceptionInfo (ex));
            }
        }



        /// <summary>
        /// Die letzte Spalte des gegebenen ListViewcontrols wird automatisch auf die verbleibende Restbreite des Controls aufgezogen.
        /// VORTEIL: Die letzte Spalte hat immer automatisch die gleiche Höhe wie das ListView selbst.
        /// Grund: Canvas wird vollstädnig und auch im Ownerdrawing-Mode rundherum neu erzeut, sobald die Spaltenbreite sich ändert.
        /// Somit vollkommener Ersatz für FullRowSelect-Ownerdrawing-Versionen.
        /// Achtung: Selectionfarben werden im Ownerdrawing-Mode allerdings richtig gesetzt, sonst wird nur ein Teil gemalt!!!
        /// </summary>
        /// <param name="yListView"></param>
        public static void ResizeLastListViewColumn(ListView yListView)
        {
            if (yListView.Columns.Count == 0)
                return;

            // Same width formula as ResizeListViewColumn; see the example there.
            int currentWidth = yListView.Width - SystemInformation.Border3DSize.Width*2 - SystemInformation.VerticalScrollBarWidth - 1;
            int i = 0;
            // The loop leaves i at Count - 1, the index of the last column, which is the one
            // resized below.
            for (; i < yListView.Columns.Count - 1; i++)
            {
                // Alle anderen Columns von der gesamten Control-Breite abziehini.
                currentWidth -= yListView.Columns[i].Width;
            }
            if (currentWidth%2 != 0)
                currentWidth--;
			
            try
            {
                using (Graphics g = yListView.CreateGraphics())
                {
                    // The last column changes only when the remaining width exceeds its header
                    // text.
                    if (currentWidth > g.MeasureString(yListView.Columns[i].Text,yListView.Font).Width)
                    {
                        yListView.Columns[i].Width = currentWidth;
                    }
                }
            }
            catch (Exception ex)
            {
                DebugLog.WriteLine(new ExceptionInfo (ex));
            }
        }

        #endregion

        #region TreeListViews
        /// <summary>
        /// Die letzte Spalte des gegebenen TreeListViewcontrols wird automatisch auf die verbleibende Restbreite des Controls aufgezogen.
        /// VORTEIL: Die letzte Spalte hat immer automatisch die gleiche Höhe wie das TreeListView selbst.
        /// Grund: Canvas wird vollstädnig und auch im Ownerdrawing-Mode rundherum neu erzeut, sobald die Spaltenbreite sich ändert.
        /// Somit vollkommener Ersatz für FullRowSelect-Ownerdrawing-Versionen.
        /// Achtung: Selectionfarben werden im Ownerdrawing-Mode allerdings richtig gesetzt, sonst wird nur ein Teil gemalt!!!
        /// </summary>
        /// <param name="yTreeListView"></param>
        /// <param name="yColumnIndexToExpand">Columns-Index der Spalte, welche bei nicht vorhandenem Platz aufgezogen werden soll.</param>
        public static void ResizeTreeListViewColumn(TreeListView yTreeListView, int yColumnIndexToExpand)
        {
            if (yTreeListView.Columns.Count == 0)
                return;

            // A disposed or disposing tree list is left alone before its width is read or graphics
            // are created on it.
            if (yTreeListView.IsDisposed ||
                yTreeListView.Disposing)
                return;

            // Same width formula as ResizeListViewColumn; see the example there.
            int currentWidth = yTreeListView.Width - SystemInformation.Border3DSize.Width*2 - SystemInformation.VerticalScrollBarWidth - 1;
            for (int i = 0; i < yTreeListView.Columns.Count; i++)
            {
                // Alle anderen Columns von der gesamten Control-Breite abziehini.
                if (i != yColumnIndexToExpand)
                    currentWidth -= yTreeListView.Columns[i].Width;
            }
            if (currentWidth%2 != 0)
                currentWidth--;
			
            try
            {
                using (Graphics g = yTreeListView.CreateGraphics())
                {
                    // The column changes only when the remaining width exceeds its header text. A
                    // negative remainder leaves it as is.
                    if (currentWidth > g.MeasureString(yTreeListView.Columns[yColumnIndexToExpand].Text,yTreeListView.Font).Width)
                    {
                        yTreeListView.Columns[yColumnIndexToExpand].Width = currentWidth;
                    }
                }
            }
            catch (Exception ex)
            {
                DebugLog.WriteLine(new ExceptionInfo (ex));
            }
        }



        /// <summary>
        ///  Die letzte Spalte des gegebenen TreeListViewcontrols wird automatisch auf die verbleibende Restbreite des Controls aufgezogen.
        /// VORTEIL: Die letzte Spalte hat immer automatisch die gleiche Höhe wie das TreeListView selbst.
        /// Grund: Canvas wird vollstädnig und auch im Ownerdrawing-Mode rundherum neu erzeut, sobald die Spaltenbreite sich ändert.
        /// Somit vollkommener Ersatz für FullRowSelect-Ownerdrawing-Versionen.
        /// Achtung: Selectionfarben werden im Ownerdrawing-Mode allerdings richtig gesetzt, sonst wird nur ein Teil gemalt!!!
        /// </summary>
        /// <param name="yTreeListView"></param>
        public static void ResizeLastTreeListViewColumn(TreeListView yTreeListView)
        {
            if (yTreeListView.Columns.Count == 0)
                return;

            int currentWidth = yTreeListView.Width - SystemInformation.Border3DSize.Width*2 - SystemInformation.VerticalScrollBarWidth - 1;
            int i = 0;
            // The loop leaves i at the last column's index, which is the one resized below.
            for (; i < yTreeListView.Columns.Count - 1; i++)
            {
                // Alle anderen Columns von der gesamten Control-Breite abziehini.
                currentWidth -= yTreeListView.Columns[i].Width;
            }
            if (currentWidth%2 != 0)
                currentWidth--;
			
            try
            {
                using (Graphics g = yTreeListView.CreateGraphics())
                {
                    if (currentWidth > g.MeasureString(yTreeListView.Columns[i].Text,yTreeListView.Font).Width)
                    {
                        yTreeListView.Columns[i].Width = currentWidth;
                    }
                }
            }
            catch (Exception ex)
            {
                DebugLog.WriteLine(new ExceptionInfo (ex));
            }
        }

        #endregion

        #endregion

        #region ListView-Methoden

        /// <summary>
        /// Setzt die Hintergrundfarbe des ListViewItems und aller seiner SubItems auf die angegeben Farbe.
        /// </summary>
        /// <param name="yListViewItem">Gegebenes ListViewItem. Darf null sein.</param>
        /// <param name="yBackColor">Hintergrundfarbe.</param>
        public static void SetListViewItemBackColor(ListViewItem yListViewItem, Color yBackColor)
        {
            if (yListViewItem == null)
                return;

            yListViewItem.BackColor = yBackColor;
            // Sub-item colors only show when UseItemStyleForSubItems is false. Setting the item
            // and every sub-item keeps both modes consistent.
            foreach (object myItem in yListViewItem.SubItems)
            {
                ((ListViewItem.ListViewSubItem)myItem).BackColor = yBackColor;
            }
        }


        /// <summary>
        /// Setzt die Textfarbe des ListViewItems und aller seiner SubItems auf die angegeben Farbe.
        /// </summary>
        /// <param name="yListViewItem">Gegebenes ListViewItem. Darf null sein.</param>
        /// <param name="yForeColor">Textfarbe.</param>
        public static void SetListViewItemForeColor(ListViewItem yListViewItem, Color yForeColor)
        {
            if (yListViewItem == null)
                return;

            yListViewItem.ForeColor = yForeColor;

            // Same as the back color: the item and every sub-item get the fore color.
            foreach (object tmpItem in yListViewItem.SubItems)
            {
                ((ListViewItem.ListViewSubItem)tmpItem).ForeColor = yForeColor;
            }
        }

        /// <summary>
        /// Ermittelt die Anzeigereihenfolge der Spalten des ListViews.
        /// </summary>
        /// <param name="yListView">ListView. Darf null sein.</param>
        /// <returns>Reihenfolge oder null.</returns>
        public static int[] GetListViewColumnOrder(ListView yListView)
        {
            if (yListView == null)
                return null;

            // An empty list view returns null, not an empty array.
            int columnCount = yListView.Columns.Count;

            if (columnCount == 0)
                return null;

            int[] returnArray = new int[columnCount];

            IntPtr unmanagedOrderArray = IntPtr.Zero;
            try
            {
                // One int per column, so five columns need 5 * 4 = 20 bytes of unmanaged memory.
                unmanagedOrderArray = Marshal.AllocHGlobal(columnCount * Marshal.SizeOf(typeof(int)));

                // The zeroed managed array is copied in first, so the buffer holds defined values
                // even if the message writes nothing.
                Marshal.Copy(returnArray, 0, unmanagedOrderArray, columnCount);
                // The list view writes the display order into the buffer, so reading it back must
                // come after SendMessage.
                APIsUser32.SendMessage(yListView.Handle, APIsEnums.ListViewMessages.GETCOLUMNORDERARRAY, columnCount, unmanagedOrderArray);
                Marshal.Copy(unmanagedOrderArray, returnArray, 0, columnCount);
            }
            catch
            {
                // Any failure yields null, and the finally still frees the buffer.
                returnArray = null;
            }
            finally
            {
                if (unmanagedOrderArray != IntPtr.Zero)
                    Marshal.FreeHGlobal(unmanagedOrderArray);
            }

            return returnArray;
        }


        /// <summary>
        /// Setzt die Anzeigereihenfolge der Spalten des ListViews.
        /// </summary>
        /// <param name="yListView">ListView. Darf null sein.</param>
        /// <param name="yColumnOrder">Reihenfolge, muss der Spaltenanzahl entsprechen.</param>
        public static void SetListViewColumnOrder(ListView yListView, int[] yColumnOrder)
        {
            if (yListView == null)
                return;

            if (yColumnOrder == null)
                return;

            int columnCount = yListView.Columns.Count;
            // The order must have exactly one entry per column. Any other length is ignored
            // silently.
            if (yColumnOrder.Length > columnCount || yColumnOrder.Length < columnCount)
                return;

            IntPtr unmanagedOrderArray = IntPtr.Zero;
            try
            {
                // Exceptions here propagate to the caller, and only the unmanaged buffer is
                // released in the finally.
                unmanagedOrderArray = Marshal.AllocHGlobal(columnCount * Marshal.SizeOf(typeof(int)));

                Marshal.Copy(yColumnOrder, 0, unmanagedOrderArray, columnCount);
                // Only the display order changes; indices in the Columns collection stay the same.
                APIsUser32.SendMessage(yListView.Handle, APIsEnums.ListViewMessages.SETCOLUMNORDERARRAY, columnCount, unmanagedOrderArray);
            }
            finally
            {
                if (unmanagedOrderArray != IntPtr.Zero)
                    Marshal.FreeHGlobal(unmanagedOrderArray);
            }
        }

        /// <summary>
        /// Ermittelt die Höhe des Spaltenkopfes eines ListViews.
        /// </summary>
        /// <param name="yListView">ListView. Darf null sein.</param>
        /// <returns>Höhe oder 0.</returns>
        public static int GetListViewColumnHeaderHeight(ListView yListView)
        {
            int myReturnWert = 0;
            if (yListView != null)
            {
                try
                {
                    // Im ListView eine versteckte Messagestruktur abfragen um die Höhe des Headers zu erfahren.
                    IntPtr myHandle = APIsUser32.SendMessage (yListView.Handle, 0x101F,0,IntPtr.Zero);
                    // A zero handle means no header window came back, and the height then stays 0.
                    if (myHandle != IntPtr.Zero)
                    {
                        // Größe des Rechtecks abfragen.
                        APIsStructs.RECT myRectangle = new APIsStructs.RECT ();
                        if (APIsUser32.GetWindowRect (myHandle,ref myRectangle))
                        {
                            // Height in pixels from the header's screen rectangle, e.g. top 120
                            // and bottom 145 give 25.
                            myReturnWert = myRectangle.bottom - myRectangle.top;
                        }
                    }
                }
                catch
                {
                    // Any failure reports 0, the same as having no header.
                    myReturnWert = 0;
                }
            }

            return myReturnWert;
        }
        #endregion

        #region Control-Methoden

        /// <summary>
        /// Löscht den DataBindings-Eintrag eines gegebenen Parent-Control und allen seinen Sub-Controls.
        /// </summary>
        /// <param name="yControl">Erste Control.</param>
        public static void ClearChildDataBindings(Control yControl)
        {
            // Disposed controls and everything below them are skipped. A null control throws.
            if (!yControl.IsDisposed)
            {
                yControl.DataBindings.Clear ();

                // Depth-first recursion clears the bindings of all nested controls, not only the
                // direct children.
                foreach (Control myControl in yControl.Controls)
                {
                    ClearChildDataBindings (myControl);
                }
            }
        }


        /// <summary>
        /// Prüft, ob die Parent-Form des Controls (oder deren MDI-Parent) die aktive Form ist.
        /// </summary>
        /// <param name="yControl">Control. Darf null sein.</param>
        public static bool ParentFormIsActive(Control yControl)
        {
            bool myReturnWert = false;
            if (yControl != null)
            {
                // ParentForm holen.
                Form myParentForm = yControl.FindForm ();

                // Form.ActiveForm is null when no form of this application is active.
                Form myActiveForm = Form.ActiveForm;

                // A missing active form also counts as active, so the result is true while the
                // application is in the background. A control without a form gives false.
                if (myParentForm != null)
                    myReturnWert = (myParentForm == myActiveForm || myActiveForm == null);

                // MDI children count as active when their MDI parent is the active form.
                if (!myReturnWert && myParentForm != null && myParentForm.MdiParent != null && myParentForm.MdiParent == myActiveForm)
                    myReturnWert = true;

                // A form hosted inside another control defers, recursively, to the form that hosts
                // it.
                if (!myReturnWert && myParentForm != null && myParentForm.Parent != null)
                    myReturnWert = ParentFormIsActive (myParentForm.Parent);
            }

            return myReturnWert;
        }



        /// <summary>
        /// Ermittelt die oberste Parent-Form des Controls.
        /// </summary>
        /// <param name="yControl">Control. Darf null sein.</param>
        public static Form DetermineRealParentForm(Control yControl)
        {
            Form myReturnWert = null;
            if (yControl != null)
            {
                // ParentForm holen.
                Form myParentForm = yControl.FindForm ();
                
                if (myParentForm != null)
                    myReturnWert = FindParentForm (myParentForm,0);
            }

            return myReturnWert;
        }

        /// <summary>
        /// Funktion für DetermineRealParentForm
        /// </summary>
        /// <param name="yForm"></param>
        /// <param name="ycount"></param>
        static Form FindParentForm(Form yForm, int ycount)
        {
            // Stop
            if (ycount > 50)
            {
                // Past 50 nested calls the climb stops and returns the current form, so a cyclic
                // chain cannot overflow the stack.
                DebugLog.WriteLine ("{0}\r\nControlHelpers.FindParentForm: StackTrace-MaxCount hat angeschlagen!!!!\r\n{1}",new string ('*',40),ExceptionInfo.GetStackTrace());
                return yForm;
            }

            bool myCallAgain = true;

            // Control holen.
            Form myForm = yForm.FindForm ();
            // ParentForm is taken first and then the MdiParent of that result, so one level can
            // move two steps.
            if (myForm.ParentForm != null && myForm.ParentForm != myForm)
                myForm = myForm.ParentForm;

            if (myForm.MdiParent != null && myForm.MdiParent != myForm)
                myForm = myForm.MdiParent;

            // A pass that finds no different form ends the climb, and that form is the top.
            if (myForm == yForm)
                myCallAgain = false;

            // Aufruf.
            if (myCallAgain)
                myForm = FindParentForm (myForm,ycount +1);

            return myForm;
        }
        #endregion

        #region Control Property Bridge-Helper-Methoden

        /// <summary>
        /// Zeigt den Status either an oder aus an und kann also auch Controls zugleich auch
        /// im GUI-Thread abändern!!!
        /// </summary>
        /// <param name="yControl"></param>
        /// <param name="yEnabled"></param>
        public static void SetEnabled(Control yControl, bool yEnabled)
        {
            // Invoke blocks the calling thread until the UI thread has run the call. That call
            // re-enters this method with InvokeRequired false.
            if (yControl.InvokeRequired)
            {
                yControl.Invoke (new SetEnabledDelegate (ControlHelpers.SetEnabled), new object[]{yControl,yEnabled});
            }
            else
            {
                // Enabled is written only when it differs from the requested state.
                if (yControl.Enabled != yEnabled)
                    yControl.Enabled = yEnabled;
            }
        }

        /// <summary>
        /// Delegate für SetEnabled, falls im GUI-Thread aufgerufen wird.
        /// </summary>
        /// <param name="yControl">Ersetze yControl.Enabled = yEnabled;</param>
        /// <param name="yEnabled">Ersetze yControl.Enabled = yEnabled;</param>
        private delegate void SetEnabledDelegate (Control yControl, bool yEnabled);


        /// <summary>
        /// Liest den Text aus einer TextBox im GUI-Thread aus einer Thread-UnSafen Konstellation sicher auszulesen.
        /// </summary>
        /// <param name="yTextbox"></param>
        public static string GetTextBoxText(TextBox yTextbox)
        {
            if (yTextbox.InvokeRequired)
            {
                // Blocks until the UI thread has read the text.
                return (string)yTextbox.Invoke (new GetTextBoxTextDelegate (ControlHelpers.GetTextBoxText), new object[]{yTextbox});
            }
            else
            {
                return yTextbox.Text;
            }
        }

        /// <summary>
        /// Delegate für GetTextBoxText, falls im GUI-Thread aufgerufen wird.
        /// </summary>
        /// <param name="yTextbox"></param>
        private delegate string GetTextBoxTextDelegate (TextBox yTextbox);


        /// <summary>
        /// Setzt den Text einer TextBox im GUI-Thread aus einer Thread-UnSafen Konstellation sicher zu setzen.
        /// </summary>
        /// <param name="yTextbox"></param>
        /// <param name="yText"></param>
        public static void SetTextBoxText(TextBox yTextbox, string yText)
        {
            if (yTextbox.InvokeRequired)
            {
                yTextbox.Invoke (new SetTextBoxTextDelegate (ControlHelpers.SetTextBoxText), new object[]{yTextbox,yText});
            }
            else
            {
                yTextbox.Text = yText;
            }
        }

        /// <summary>
        /// Delegate für SetTextBoxText, falls im GUI-Thread aufgerufen wird.
        /// </summary>
        /// <param name="yTextbox"></param>
        /// <param name="yText"></param>
        private delegate void SetTextBoxTextDelegate (TextBox yTextbox, string yText);

        /// <summary>
        /// Holt eine Eigenschaft eines Controls im GUI-Thread in einer Thread-UnSafen Konstellation
        /// sicher auszulesen.
        /// </summary>
        /// <param name="yControl"></param>
        /// <param name="yPropertyName"></param>
        public static object GetControlProperty(Control yControl, string yPropertyName)
        {
            // The lookup itself always runs on the UI thread.
            if (yControl.InvokeRequired)
            {
                return yControl.Invoke (new GetControlPropertyDelegate (ControlHelpers.GetControlProperty), new object[]{yControl,yPropertyName});
            }
            else
            {
                if (yControl == null)
                    return null;

                if (StringHelpers.IsNullOrEmpty(yPropertyName))
                    return null;

                // Callers cannot tell a missing property from one whose value is null, since both
                // give null.
                Type myControlType = yControl.GetType();
                // Walks from the runtime type up to object, so non-public properties declared in
                // base classes are found too. FindMembers on the derived type alone does not
                // return them.
                while (myControlType != null)
                {
                    // FilterNameIgnoreCase collects case-insensitive matches, but only an
                    // exact-case name is used below, so "text" does not match Text.
                    MemberInfo[] myMemberInfos = myControlType.FindMembers(MemberTypes.Property,
                        BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance,
                        Type.FilterNameIgnoreCase,
                        yPropertyName);

                    foreach (MemberInfo myMemberInfo in myMemberInfos)
                    {
                        try
                        {
                            // Indexed properties fail with the empty argument array. That failure
                            // and any getter exception are swallowed, and the search goes on with
                            // the next match or base type.
                            if (myMemberInfo.Name == yPropertyName && myMemberInfo is PropertyInfo)
                            {
                                return (myMemberInfo as PropertyInfo).GetValue(yControl, new object[0]);
                            }
                        }
                        catch
                        {
                        }
                    }

                    myControlType = myControlType.BaseType;
                }
            }

            // Nichts gefunden.
            return null;
        }

        /// <summary>
        /// Delegate für GetControlProperty, falls im GUI-Thread aufgerufen wird.
        /// </summary>
        /// <param name="yControl"></param>
        /// <param name="yPropertyName"></param>
        private delegate object GetControlPropertyDelegate(Control yControl, string yPropertyName);

        /// <summary>
        /// Setzt den Wert auf eine Eigenschaft eines Controls im GUI-Thread in einer Thread-UnSafen Konstellation
        /// sicher zu setzen.
        /// </summary>
        /// <param name="yControl"></param>
        /// <param name="yPropertyName"></param>
        /// <param name="yValue"></param>
        public static void SetControlProperty(Control yControl, string yPropertyName, object yValue)
        {
            // The reflection write always runs on the UI thread, and the caller gets no signal
            // whether anything was set.
            if (yControl.InvokeRequired)
            {
                yControl.Invoke (new SetControlPropertyDelegate (ControlHelpers.SetControlProperty), new object[]{yControl,yPropertyName,yValue});
            }
            else
            {
                if (yControl == null)
                    return;

                if (StringHelpers.IsNullOrEmpty(yPropertyName))
                    return;

                Type myControlType = yControl.GetType();

                while (myControlType != null)
                {
                    // Same lookup as GetControlProperty: the hierarchy is walked, matches are
                    // case-insensitive, and only exact-case names are used.
                    MemberInfo[] myMemberInfos = myControlType.FindMembers(MemberTypes.Property,
                        BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance,
                        Type.FilterNameIgnoreCase,
                        yPropertyName);

                    foreach (MemberInfo myMemberInfo in myMemberInfos)
                    {
                        try
                        {
                            // A wrong value type or a missing setter ends in the catch, and the
                            // search continues.
                            if (myMemberInfo.Name == yPropertyName && myMemberInfo is PropertyInfo)
                            {
                                (myMemberInfo as PropertyInfo).SetValue(yControl, yValue, new object[0]);
                                // The search stops after the first successful write, so a
                                // same-named property further up the hierarchy is not touched.
                                return;
                            }
                        }
                        catch
                        {
                        }
                    }

                    myControlType = myControlType.BaseType;
                }
            }
        }

        /// <summary>
        /// Delegate für SetControlProperty, falls im GUI-Thread aufgerufen wird.
        /// </summary>
        /// <param name="yControl"></param>
        /// <param name="yPropertyName"></param>
        /// <param name="yValue"></param>
        private delegate void SetControlPropertyDelegate(Control yControl,
            string yPropertyName, object yValue);


        /// <summary>
        /// Liest den Text aus einer Control im GUI-Thread aus einer Thread-UnSafen Konstellation sicher zu lesen.
        /// </summary>
        /// <param name="yControl"></param>
        public static string GetControlText(Control yControl)
        {
            if (yControl.InvokeRequired)
            {
                // Blocks until the UI thread has read the text.
                return (string)yControl.Invoke (new GetControlTextDelegate (ControlHelpers.GetControlText), new object[]{yControl});
            }
            else
            {
                return yControl.Text;
            }
        }

        /// <summary>
        /// Delegate für GetControlText, falls im GUI-Thread aufgerufen wird.
        /// </summary>
        /// <param name="yControl"></param>
        private delegate string GetControlTextDelegate (Control yControl);


        /// <summary>
        /// Setzt den Text einer Control im GUI-Thread aus einer Thread-UnSafen Konstellation sicher setzen zu können.
        /// </summary>
        /// <param name="yControl"></param>
        /// <param name="yText"></param>
        public static void SetControlText(Control yControl, string yText)
        {
            if (yControl.InvokeRequired)
            {
                // Blocks until the UI thread has set the text.
                yControl.Invoke (new SetControlTextDelegate (ControlHelpers.SetControlText), new object[]{yControl,yText});
            }
            else
            {
                yControl.Text = yText;
            }
        }

        /// <summary>
        /// Delegate für SetControlText, falls im GUI-Thread aufgerufen wird.
        /// </summary>
        /// <param name="yControl"></param>
        /// <param name="yText"></param>
        private delegate void SetControlTextDelegate (Control yControl, string yText);
        #endregion
    }
}
