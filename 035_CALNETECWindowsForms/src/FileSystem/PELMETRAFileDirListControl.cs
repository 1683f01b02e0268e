/*
 * Lists the subdirectories and files of PELMETRADirectory, preceded by a ".." entry for its
 * parent, and lets the user move through the tree by opening directory entries. A refresh clears
 * the list, enumerates the directory through GetFileSystemInfos with the search pattern and the
 * optional extension filter, and bulk-adds PELMETRAFileDirInfoListViewItem objects. Opening a
 * directory calls PELMETRAChangeDirectory, which stores the path and raises
 * PELMETRADirectoryChanged, and then requests a refresh; setting PELMETRADirectory alone neither
 * refreshes nor raises the event. Errors while reading the file system are logged instead of
 * thrown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;

using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;

using CALNETEC.Common;
using CALNETEC.Common.Exceptions;

using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.ListViews;
using CALNETEC.Windows.Forms.ListControls;

namespace CALNETEC.Windows.Forms.FileSystem
{
	/// <summary>
	/// Summary description for PELMETRAFileDirListControl.
	/// </summary>
	public class PELMETRAFileDirListControl : PELMETRAListControl
	{
		private object _eventKeyPELMETRADirectoryChanged = new object();
		/// <summary>
		/// Wird ausgelöst, wenn das Verzeichnis geändert wird.
		/// </summary>
		[Category("PELMETRAFileDirListControl")]
		public event PELMETRAStringSelectedEventHandler PELMETRADirectoryChanged
		{
			add
			{
				Events.AddHandler(_eventKeyPELMETRADirectoryChanged, value);
			}
			remove
			{
				Events.RemoveHandler(_eventKeyPELMETRADirectoryChanged, value);
			}
		}
        protected bool IsHookedPELMETRADirectoryChanged()
        {
            return (Events[_eventKeyPELMETRADirectoryChanged] != null);
        }
        private void RaisePELMETRADirectoryChanged(object ySender, PELMETRAStringSelectedEventArgs yArgs)
        {
            if (Events[_eventKeyPELMETRADirectoryChanged] is PELMETRAStringSelectedEventHandler FileEvent)
            {
                FileEvent(ySender, yArgs);
            }
        }


        /// <summary>
        /// Das aktuell angezeigte Verzeichnis.
        /// </summary>
        private string _directory = "";
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string PELMETRADirectory
        {
			get
			{
                return _directory;
            }
            set
            {
                // Call PELMETRAChangeDirectory instead when subscribers must be told about the
                // change.
                _directory = value;
            }        
        }


        /// <summary>
        /// Die SearchPattern für die Suche nach den Dateien. Auch mehrere Suchbegriffe sind möglich, getrennt mit Leerzeichen, Komma oder Semikolon.
        /// </summary>
		private string _searchPattern = "*.*";
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string PELMETRASearchPattern
        {
            get
            {
                return _searchPattern;
            }
            set
            {
                // Example: "*.txt;*.log" or "*.txt *.log" yields two patterns; each one is applied
                // to directories as well as files, so a pattern such as *.txt also hides
                // subfolders whose names do not match it.
                _searchPattern = value;
            }
        }

        /// <summary>
        /// Die zugelassenen Dateiendungen ohne Punkt, getrennt mit '|'. Leer bedeutet keine Einschränkung.
        /// </summary>
        private string _filterExtensions = "";
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string PELMETRAFilterExtensions
        {
            get
            {
                return _filterExtensions;
            }
            set
            {
                // Example: "txt|csv" keeps a.TXT and b.csv but drops c.log; the comparison ignores
                // case, and directories are never removed by it.
                _filterExtensions = value;
            }
        }

        private Hashtable _htExtensions = new Hashtable();

        public PELMETRAFileDirListControl()
        {
            // Setup happens only in run mode. The column headers come from an item built with a
            // null FileSystemInfo, which works because ApplyColumnHeaders does not read it.
            if (CALNETECRunMode.Active)
            {
                UseImageCache = true;
                PELMETRAConfig.UsePreviewTimer = true;
                PELMETRAApplyColumnHeadersFrom(new PELMETRAFileDirInfoListViewItem(null, ""), true);

            }
        }

        protected override void OnPELMETRAHandleRefreshList(PELMETRAListViewRefreshListEventArgs e)
        {
            // The list is cleared first, so a missing directory or an error ends with an empty
            // list.
            this.PELMETRAClearList();

            List<PELMETRAFileDirInfoListViewItem> YItems = new List<PELMETRAFileDirInfoListViewItem>();

            try
            {
                if (Directory.Exists(PELMETRADirectory) == true)
                {
                    // Directory.GetParent returns null for a root such as C:\, so no ".." entry
                    // appears there; otherwise the parent is listed under the display name ".."
                    // and opening it moves up one level.
                    DirectoryInfo ZirDIR = Directory.GetParent(PELMETRADirectory);

                    if (ZirDIR != null)
                    {
                        YItems.Add(new PELMETRAFileDirInfoListViewItem(ZirDIR, ".."));
                    }

                    FileSystemInfo[] YFIs = GetFileSystemInfos(PELMETRADirectory, PELMETRASearchPattern);
                    foreach (FileSystemInfo YFSI in YFIs)
                    {
                        YItems.Add(new PELMETRAFileDirInfoListViewItem(YFSI));
                    }

                    if (YItems.Count > 0)
                    {
                        this.PELMETRABulkAddItems(YItems.ToArray());
                    }
                }
            }
            catch (Exception ex)
            {
                DebugLogE.WriteLine(new ExceptionInfo(ex));
            }

            // The base handler runs even after an error.
            base.OnPELMETRAHandleRefreshList(e);
        }
        private FileSystemInfo[] GetFileSystemInfos(string yDirectory, string ySearchPattern = "*.*")
        {
            // An empty pattern argument falls back to PELMETRASearchPattern.
            if (ySearchPattern == "")
            {
                ySearchPattern = PELMETRASearchPattern;
            }

            List<FileSystemInfo> YFIs = new List<FileSystemInfo>();

            DirectoryInfo YDI = null;

            try
            {
                if (Directory.Exists(yDirectory) == true)
                {
                    YDI = new DirectoryInfo(yDirectory);
                    if (YDI != null)
                    {
                        // Each pattern is queried separately and its results are appended, so an
                        // entry matched by two patterns, such as *.* and *.txt, is listed once per
                        // pattern.
                        foreach (string pattern in ySearchPattern.Split(new char[] { ' ', ',', ';' }))
                        {
                            // Without an extension filter every match is taken unchanged.
                            if (_filterExtensions == "")
                            {
                                YFIs.AddRange(YDI.GetFileSystemInfos(pattern));
                            }
                            else
                            {
                                foreach (FileSystemInfo YFI in YDI.GetFileSystemInfos(pattern))
                                {
                                    if (YFI.Attributes.HasFlag(FileAttributes.Directory))
                                    {
                                        YFIs.Add(YFI);
                                    }
                                    else
                                    {
                                        // Both the filter and the extension are lower-cased and
                                        // wrapped in '|' so only whole entries match: "|txt|csv|"
                                        // contains "|csv|" for data.CSV but not "|cs|" for
                                        // code.cs. A file without an extension yields "||", which
                                        // matches only if the filter has an empty entry.
                                        string S = "|" + _filterExtensions.ToLowerInvariant() + "|";
                                        string E = YFI.Extension.ToLowerInvariant();
                                        if (E.StartsWith("."))
                                        {
                                            E = E.Substring(1);
                                        }
                                        if (S.Contains("|" + E + "|"))
                                        {
                                            YFIs.Add(YFI);
                                        }
                                    }
                                }

                            }

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The entries collected before the error are still returned.
                DebugLogE.WriteLine(new ExceptionInfo(ex));
            }
            return YFIs.ToArray();
        }

        /// <summary>
        /// Only the first selected directory is handled: the control switches into it, reloads with
        /// the reason CHANGE_DIRECTORY and cancels further processing, so selected files are not
        /// opened in that case; a selection of files only goes to the base handler.
        /// </summary>
        protected override void OnPELMETRAListViewOpenSelectedItems(PELMETRAListViewSelectedItemsEventArgs e)
        {
            foreach (FileSystemInfo YFSI in e.PELMETRAGetSelectedItemTags<FileSystemInfo>())
            {
                if (YFSI.Attributes.HasFlag(FileAttributes.Directory))
                {
                    this.PELMETRAChangeDirectory(YFSI.FullName);
                    this.PELMETRARefreshList("CHANGE_DIRECTORY");
                    e.Cancel = true;
                    return;
                }
            }
            base.OnPELMETRAListViewOpenSelectedItems(e);
        }

        /// <summary>
        /// Wird aufgerufen, wenn das Verzeichnis gewechselt wird.
        /// </summary>
        /// <param name="yPath"></param>
        public void PELMETRAChangeDirectory(string yPath)
        {
            // Stores the path and notifies subscribers but does not reload the list; callers
            // refresh afterwards, as OnPELMETRAListViewOpenSelectedItems does.
            PELMETRADirectory = yPath;
            RaisePELMETRADirectoryChanged(this, new PELMETRAStringSelectedEventArgs(yPath));
        }
    }
}
