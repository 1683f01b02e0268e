/*
 * Lists only the files of PELMETRADirectory that match PELMETRASearchPattern, one
 * PELMETRAFileInfoListViewItem per file, with no parent entry, no subdirectories and no extension
 * filter. A refresh clears the list, collects the files through GetFileInfos and bulk-adds them
 * before the base refresh handling runs. Changing PELMETRADirectory or the pattern has no effect
 * until the next refresh.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.IO;

using CALNETEC.Common;
using CALNETEC.Common.Exceptions;

using CALNETEC.Windows.Forms.ListViews;
using CALNETEC.Windows.Forms.ListControls;
using CALNETEC.Windows.Forms.Images;

namespace CALNETEC.Windows.Forms.FileSystem
{
    /// <summary>
    /// Summary description for PELMETRAFileListControl.
    /// </summary>
    public class PELMETRAFileListControl : PELMETRAListControl
    {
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
                // Split on space, comma and semicolon, e.g. "*.jpg,*.png" gives two patterns; an
                // empty pattern is not replaced by a default here.
                _searchPattern = value;
            }
        }


        private Hashtable _htExtensions = new Hashtable();

        public PELMETRAFileListControl()
        {
            if (CALNETECRunMode.Active)
            {
                // Setup happens only in run mode; the header item is built with a null FileInfo.
                UseImageCache = true;
                PELMETRAConfig.UsePreviewTimer = true;
                PELMETRAApplyColumnHeadersFrom(new PELMETRAFileInfoListViewItem(null), true);
            }
        }
        protected override void OnPELMETRAHandleRefreshList(PELMETRAListViewRefreshListEventArgs e)
        {
            List<PELMETRAFileInfoListViewItem> YItems = new List<PELMETRAFileInfoListViewItem>();

            this.PELMETRAClearList();

            // A missing directory or a read error yields an empty or partial array rather than an
            // exception, so the list simply shows what was found.
            foreach (FileInfo YFI in GetFileInfos(PELMETRADirectory, PELMETRASearchPattern))
            {
                YItems.Add(new PELMETRAFileInfoListViewItem(YFI));
            }

            if(YItems.Count > 0)
            {
                this.PELMETRABulkAddItems(YItems.ToArray());
            }
            
            base.OnPELMETRAHandleRefreshList(e);
        }

        private FileInfo[] GetFileInfos(string yDirectory, string ySearchPattern = "*.*")
        {
            List<FileInfo> YFIs = new List<FileInfo>();

            DirectoryInfo YDI = null;

            try
            {
                if (Directory.Exists(yDirectory) == true)
                {
                    YDI = new DirectoryInfo(yDirectory);
                    if (YDI != null)
                    {
                        foreach (string pattern in ySearchPattern.Split(new char[] { ' ', ',', ';' }))
                        {
                            // GetFiles returns files only; each pattern's results are appended, so
                            // a file matched by two patterns appears twice.
                            YFIs.AddRange(YDI.GetFiles(pattern));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and the files found so far are returned.
                DebugLogE.WriteLine(new ExceptionInfo(ex));
            }
            return YFIs.ToArray();
        }


    }
}
