/*
 * Shows one file, given as a FileInfo stored in Tag, as a list-view row. ApplyColumnHeaders
 * defines the column keys and headers, OnRefreshEffectiveFromTag fills the sub-items in the same
 * order, and OnPELMETRACompareTo sorts by the FileInfo property behind each column key.
 */
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.ListControls;
using CALNETEC.Windows.Forms.ListViews;
using System;
using System.IO;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.FileSystem
{
    [Serializable]
    public class PELMETRAFileInfoListViewItem : PELMETRAListViewItem
    {
        /// <summary>
        /// These keys tie header definitions to the sort switch below; a key added in one place
        /// also needs a case in the other.
        /// </summary>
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
        /// All displayed data comes from this FileInfo; the item keeps no other state of its own.
        /// </summary>
        public PELMETRAFileInfoListViewItem(FileInfo yFI)
        {
            Tag = yFI;
        }

        /// <summary>
        /// Null when Tag holds something other than a FileInfo.
        /// </summary>
        public FileInfo FI
        {
            get
            {
                return Tag as FileInfo;
            }
        }

        /// <summary>
        /// Adds the ten columns after any headers from the base class; the order here has to match
        /// the order of the sub-items added in OnRefreshEffectiveFromTag.
        /// </summary>
        public override void ApplyColumnHeaders(PELMETRAListControl yLCB)
        {
            base.ApplyColumnHeaders(yLCB);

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

        /// <summary>
        /// The item text stays empty and the icon column shows only the image, chosen by the
        /// trimmed, upper-cased extension. The sub-items follow the header order from the file name
        /// column on.
        /// </summary>
        public override bool OnRefreshEffectiveFromTag(object yTag, out bool yClearInternalSubItemsAfterwards)
        {
            Text = "";
            ImageKeyPath = PELMETRAImageListStatifier.GetEnsuredFileExtensionImageKeyPath(FI.Extension.ToUpper().Trim());

            Add(FI.Name);
            Add(FI.Extension);
            Add(FI.DirectoryName);
            Add(FI.FullName);

            // The size is added as an integer and the creation time as a date; the last access
            // time is passed "-" as an extra argument.
            AddInteger(FI.Length);
            AddDateTime(FI.CreationTime);
            AddDateTimeZ(FI.LastAccessTime, "-");
            Add(FI.Attributes.ToString());
            // The file type column gets a fixed literal, not a value taken from the file.
            Add("FileTyp");

            yClearInternalSubItemsAfterwards = true;
            return true;
        }

        /// <summary>
        /// Items without a FileInfo sort before items that have one. Equal keys fall back to the
        /// file name, and when the order is None the result is 0.
        /// </summary>
        public override int OnPELMETRACompareTo(PELMETRAListViewItem yItem, SortOrder ySortOrder, string yColumnName)
        {
            int result = 0;
            PELMETRAFileInfoListViewItem tli = yItem as PELMETRAFileInfoListViewItem;
            // The direction of the order does not change the result here; only None skips the
            // comparison.
            if (ySortOrder != SortOrder.None)
            {
                FileInfo fMe = FI;
                FileInfo f = tli.FI;

                if (fMe == null && f == null)
                    return 0;
                if (fMe == null && f != null)
                    return -1;
                if (fMe != null && f == null)
                    return +1;

                switch (yColumnName)
                {
                    // The icon, file type and extension columns all sort by the extension text.
                    case CH_ICON:
                    case CH_FILETYPE:
                    case CH_EXTENSION:
                        result = fMe.Extension.CompareTo(f.Extension);
                        break;
                    case CH_FILENAME:
                        result = fMe.Name.CompareTo(f.Name);
                        break;
                    case CH_DIRECTORY:
                        result = fMe.DirectoryName.CompareTo(f.DirectoryName);
                        break;
                    case CH_FULLNAME:
                        result = fMe.FullName.CompareTo(f.FullName);
                        break;
                    case CH_SIZE:
                        result = fMe.Length.CompareTo(f.Length);
                        break;
                    case CH_CREATEDATE:
                        result = fMe.CreationTime.CompareTo(f.CreationTime);
                        break;
                    case CH_LASTACCESS:
                        result = fMe.LastAccessTime.CompareTo(f.LastAccessTime);
                        break;
                    case CH_ATTRIBUTES:
                        result = fMe.Attributes.CompareTo(f.Attributes);
                        break;
                    // An unknown column name leaves the result at 0, so the name tie-break alone
                    // decides.
                    default:
                        break;
                }

                // For example, two files with the same extension compare by Name, so a.txt comes
                // before b.txt.
                if (result == 0)
                {
                    result = fMe.Name.CompareTo(f.Name);
                }
            }

            return result;
        }
    }
}
