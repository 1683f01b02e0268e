/*
 * Wraps one FileSystemInfo, file or directory, as a list-view item: the info is kept in Tag and
 * read back through FSI, FILE and DIRECTORY. ApplyColumnHeaders defines ten named columns,
 * OnRefreshEffectiveFromTag fills the item text and subitems in that same column order, and
 * OnPELMETRACompareTo sorts by those column names. An optional display name replaces a directory's
 * own name, which is how PELMETRAFileDirListControl shows the parent directory as "..".
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Drawing;

using CALNETEC.Common;

using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.ListViews;
using CALNETEC.Windows.Forms.ListControls;


namespace CALNETEC.Windows.Forms.FileSystem
{
	/// <summary>
	/// Verwaltet einen Datei-Listview-Eintrag.
	/// </summary>
	[Serializable]
	public class PELMETRAFileDirInfoListViewItem : PELMETRAListViewItem
	{
		/// <summary>
		/// yFSI may be null, as when the list controls create an item only to apply the column
		/// headers; the members that read FSI need a non-null info.
		/// </summary>
		public PELMETRAFileDirInfoListViewItem(FileSystemInfo yFSI, string yDirName = "")
		{
			this.Tag = yFSI;
			_dirName = yDirName;
		}

		private string _dirName = "";
		/// <summary>
		/// Directory sort key: the display name given to the constructor, or the real name when it
		/// was left empty.
		/// </summary>
		public string DirectoryNameForSort
		{
			get
			{
				if (_dirName == "")
				{
					return FSI.Name;
				}
				else
				{
					return _dirName;
				}
			}
		}

		public FileSystemInfo FSI
		{
			get
			{
				// Null when Tag holds no FileSystemInfo, for example on an item built with null.
				return Tag as FileSystemInfo;
			}
		}

		public bool IsDirectory
		{
			get
			{
				// Directories are told apart by the Directory attribute flag, not by the runtime
				// type; FILE returns null for directories and DIRECTORY null for files.
				return FSI.Attributes.HasFlag(FileAttributes.Directory);
			}
		}

		public FileInfo FILE
		{
			get
			{
				if (FSI.Attributes.HasFlag(FileAttributes.Directory) == false)
				{
					return FSI as FileInfo;
				}
				else
				{
					return null;
				}
			}
		}


		public DirectoryInfo DIRECTORY
		{
			get
			{
				if (FSI.Attributes.HasFlag(FileAttributes.Directory))
				{
					return FSI as DirectoryInfo;
				}
				else
				{
					return null;
				}
			}
		}

		// Textspalten
		public const string CH_ICON = "ICON";
		public const string CH_FILENAME = "FILENAME";
		public const string CH_EXTENSION = "EXTENSION";
		public const string CH_DIRECTORY = "DIRECTORY";
		public const string CH_FULLNAME = "FULLNAME";
		public const string CH_SIZE = "SIZE";
		public const string CH_CREATEDATE = "CREATEDATE";
		public const string CH_LASTACCESS = "LASTACCESS";
		public const string CH_ATTRIBUTES = "ATTRIBUTES";
		public const string CH_FILETYPE = "FILETYPE";


		/// <summary>
		/// Registers ten columns in the order in which OnRefreshEffectiveFromTag fills them; the
		/// constants are also the keys for the sort switch and the search column, so all three
		/// places must agree. Searching defaults to the file name column.
		/// </summary>
		public override void ApplyColumnHeaders(PELMETRAListControl yLCB)
		{
			base.ApplyColumnHeaders(yLCB);

			yLCB.PELMETRAConfig.DefaultSearchColumn = CH_FILENAME;
			yLCB.PELMETRAAddColumnHeader(CH_ICON, "", 20, HorizontalAlignment.Left, true, PELMETRAListAutoSizeType.None, 20, 0, PELMETRAListSortType.ListViewItem, "Icon", "Typ");
			yLCB.PELMETRAAddColumnHeader(CH_FILENAME, "Name", 100, HorizontalAlignment.Left, true, PELMETRAListAutoSizeType.ListView, 30, 0, PELMETRAListSortType.ListViewItem);
			yLCB.PELMETRAAddColumnHeader(CH_EXTENSION, "Ext.", 60, HorizontalAlignment.Center, false, PELMETRAListAutoSizeType.None, 20, 0, PELMETRAListSortType.ListViewItem, "Extension");
			yLCB.PELMETRAAddColumnHeader(CH_DIRECTORY, "Verzeichnis", 100, HorizontalAlignment.Left, false, PELMETRAListAutoSizeType.None, 30, 0, PELMETRAListSortType.ListViewItem);
			yLCB.PELMETRAAddColumnHeader(CH_FULLNAME, "Pfad", 100, HorizontalAlignment.Left, false, PELMETRAListAutoSizeType.None, 30, 0, PELMETRAListSortType.ListViewItem);
			yLCB.PELMETRAAddColumnHeader(CH_SIZE, "Grösse", 100, HorizontalAlignment.Right, true, PELMETRAListAutoSizeType.None, 30, 0, PELMETRAListSortType.ListViewItem);
			yLCB.PELMETRAAddColumnHeader(CH_CREATEDATE, "Erstellt", 130, HorizontalAlignment.Left, true, PELMETRAListAutoSizeType.None, 30, 0, PELMETRAListSortType.ListViewItem);
			yLCB.PELMETRAAddColumnHeader(CH_LASTACCESS, "letzter Zugriff", 130, HorizontalAlignment.Left, false, PELMETRAListAutoSizeType.None, 30, 0, PELMETRAListSortType.ListViewItem);
			yLCB.PELMETRAAddColumnHeader(CH_ATTRIBUTES, "Attribute", 100, HorizontalAlignment.Left, false, PELMETRAListAutoSizeType.None, 30, 0, PELMETRAListSortType.ListViewItem);
			yLCB.PELMETRAAddColumnHeader(CH_FILETYPE, "Typ", 100, HorizontalAlignment.Center, false, PELMETRAListAutoSizeType.None, 20, 0, PELMETRAListSortType.ListViewItem, "FileType");
		}

		public override bool OnRefreshEffectiveFromTag(object yTag, out bool  yClearInternalSubItemsAfterwards)
		{
			// The item text is the first (icon) column and stays empty; the nine Add calls that
			// follow fill the remaining columns in header order, from name to file type.
			this.Text = "";
			if (FSI.Attributes.HasFlag(FileAttributes.Directory))
			{
				// Directories get the closed-folder image, an empty containing-directory column
				// and a size of 0 passed with "-"; the display name from the constructor, if set,
				// replaces the real name.
				this.ImageKeyPath = PELMETRAImageNames.WINDOWS.FolderClosed;
				if (_dirName != "")
				{
					this.Add(_dirName);
				}
				else
				{
					this.Add(FSI.Name);
				}
				this.Add(FSI.Extension);
				this.Add("");
				this.Add(FSI.FullName);
				this.AddIntegerZ(0, "-");
				this.AddDateTime(FSI.CreationTime);
				this.AddDateTimeZ(FSI.LastAccessTime, "-");
				this.Add(FSI.Attributes.ToString());
				this.Add("FileTyp");
			}
			else
			{
				// The image key comes from the upper-cased, trimmed extension, so report.pdf and
				// REPORT.PDF both use the key for .PDF.
				this.ImageKeyPath = PELMETRAImageListStatifier.GetEnsuredFileExtensionImageKeyPath(FILE.Extension.ToUpper().Trim());
				this.Add(FSI.Name);
				this.Add(FSI.Extension);
				this.Add(FILE.DirectoryName);
				this.Add(FSI.FullName);
				// Files show their length in bytes and their containing directory.
				this.AddInteger(FILE.Length);
				this.AddDateTime(FSI.CreationTime);
				this.AddDateTimeZ(FSI.LastAccessTime, "-");
				this.Add(FSI.Attributes.ToString());
				this.Add("FileTyp");
			}

			yClearInternalSubItemsAfterwards = true;
			return true;
		}

		/// <summary>
		/// Returns 0 for SortOrder.None. Otherwise an item without FileSystemInfo sorts before one
		/// with it, directories come before files in ascending order and after them in descending
		/// order, two directories compare by DirectoryNameForSort whatever the column, and two
		/// files compare by the given column with the name as tie-breaker.
		/// </summary>
		public override int OnPELMETRACompareTo(PELMETRAListViewItem yItem, SortOrder ySortOrder, string yColumnName)
		{
			int RV = 0;

			if (ySortOrder != SortOrder.None)
			{
				PELMETRAFileDirInfoListViewItem ME = this;
				PELMETRAFileDirInfoListViewItem HE = (PELMETRAFileDirInfoListViewItem)yItem;

				FileSystemInfo YMe = this.FSI;
				FileSystemInfo YHe = (yItem as PELMETRAFileDirInfoListViewItem).FSI;

				if ((YMe == null) && (YHe == null))
				{
					return 0;
				}
				if ((YMe == null) && (YHe != null))
				{
					return -1;
				}
				if ((YMe != null) && (YHe == null))
				{
					return 1;
				}

				if (ME.IsDirectory && HE.IsDirectory)
				{
					RV = this.DirectoryNameForSort.CompareTo(HE.DirectoryNameForSort);
					if (ySortOrder == SortOrder.Descending)
					{
						RV = -RV;
					}

				}
				else if (ME.IsDirectory && HE.IsDirectory == false)
				{
					// Negating for descending moves directories behind files, e.g. -1 becomes 1.
					RV = -1;
					if (ySortOrder == SortOrder.Descending)
					{
						RV = -RV;
					}
				}
				else if (ME.IsDirectory == false && HE.IsDirectory)
				{
					RV = 1;
					if (ySortOrder == SortOrder.Descending)
					{
						RV = -RV;
					}
				}
				else
				{
					// Icon and file type both sort by extension; an unknown column name leaves RV
					// at 0, so the file name decides.
					switch (yColumnName)
					{
						case CH_ICON:
							RV = YMe.Extension.CompareTo(YHe.Extension);
							break;

						case CH_FILENAME:
							RV = YMe.Name.CompareTo(YHe.Name);
							break;

						case CH_EXTENSION:
							RV = YMe.Extension.CompareTo(YHe.Extension);
							break;

						case CH_DIRECTORY:
							RV = ME.FILE.DirectoryName.CompareTo(HE.FILE.DirectoryName);
							break;

						case CH_FULLNAME:
							RV = YMe.FullName.CompareTo(YHe.FullName);
							break;

						case CH_SIZE:
							// Example: sizes of 100 and 2048 bytes give a negative result, placing
							// the 100-byte file first.
							RV = ME.FILE.Length.CompareTo(HE.FILE.Length);
							break;

						case CH_CREATEDATE:
							RV = YMe.CreationTime.CompareTo(YHe.CreationTime);
							break;

						case CH_LASTACCESS:
							RV = YMe.LastAccessTime.CompareTo(YHe.LastAccessTime);
							break;

						case CH_ATTRIBUTES:
							RV = YMe.Attributes.CompareTo(YHe.Attributes);
							break;

						case CH_FILETYPE:
							RV = YMe.Extension.CompareTo(YHe.Extension);
							break;
					}

					// Equal keys, such as two files with the same extension, fall back to the name
					// so ties get a fixed order.
					if (RV == 0)
					{
						RV = YMe.Name.CompareTo(YHe.Name);
					}

				}
			}
			return RV;
		}
	}
}
