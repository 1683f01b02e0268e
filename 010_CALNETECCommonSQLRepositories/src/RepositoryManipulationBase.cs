using System;

using System.IO;

namespace CALNETEC.Common.SQL.Repositories
{
    /// <summary>
    /// For instances to serialize, RepositorySettings must be serializable too, since it is held in
    /// a field.
    /// </summary>
    [Serializable]
    public abstract class RepositoryManipulationBase
    {
        private RepositorySettings _settings;

        //Kept in the implementation rather than the interface, because .PathAbsolute and others differ per OS
        public abstract bool PathIsRooted(string yPath);

        public abstract void DirectoryCreateAbsolute(string yAbsPath, TransactionProvider yTProvider, TransactionManager yTMan);
        public abstract void DirectoryDeleteAbsolute(string yAbsPath, TransactionProvider yTProvider, TransactionManager yTMan);
        public abstract bool DirectoryExistsAbsolute(string yAbsPath, TransactionProvider yTProvider, TransactionManager yTMan);
        public abstract System.IO.Stream FileOpenAbsolute(string yAbsPath, FileMode yFileMode, FileAccess yFileAccess, FileShare yFileShare, TransactionProvider yTProvider, TransactionManager yTMan);
        public abstract System.IO.Stream FileCreateAbsolute(string yAbsPath, TransactionProvider yTProvider, TransactionManager yTMan);
        public abstract void FileDeleteAbsolute(string yAbsPath, TransactionProvider yTProvider, TransactionManager yTMan);
        public abstract bool FileExistsAbsolute(string yAbsPath, TransactionProvider yTProvider, TransactionManager yTMan);

        public RepositoryManipulationBase(RepositorySettings ySettings)
        {
            _settings = ySettings;
        }

        protected RepositorySettings Settings
        {
            get { return _settings; }
        }

        /// <summary>
        /// Virtual so derived classes can use a separator other than the configured one. All the
        /// Path* helpers go through this property.
        /// </summary>
        protected virtual string PathSeparator
        {
            get { return _settings.PathSeparator; }
        }

        protected virtual string RootPath
        {
            get { return _settings.RootPath; }
        }

        /// <summary>
        /// Adds one separator only when neither side supplies it, and never removes one. With
        /// separator "\", "root" + "a.sql" gives "root\a.sql", and so does "root\" + "a.sql".
        /// </summary>
        public string PathCombine(string yPath1, string yPath2)
        {

            bool startWithSeparator = true;

            if (yPath1.EndsWith(PathSeparator))
                startWithSeparator = false;
            else if (yPath2.StartsWith(PathSeparator))
                startWithSeparator = false;

            return yPath1 + (startWithSeparator ? PathSeparator : "") + yPath2;
        }

        public string PathGetDirectoryName(string yPath)
        {
            //Get me the directory name of yPath - that is everything up to the last path separator.
            //There is not mandatory last seperator at end of yPath, since we need the path without ending seperator.
            int lPathSeparatorIndex = yPath.LastIndexOf(PathSeparator);
            // The test is "> 0", not ">= 0", so a path whose only separator is its first character
            // gives "". DirectoryEnsureAbsolute relies on that "" to stop walking up.
            if (lPathSeparatorIndex > 0)
                return yPath.Substring(0, lPathSeparatorIndex);
            else
                return "";
        }

        public string PathGetFileName(string yPath)
        {
            //Get me the filename of yPath - the is everythings after path separator.

            int lPathSeparatorIndex = yPath.LastIndexOf(PathSeparator);
            if (lPathSeparatorIndex >= 0)
            {
                // A path ending in the separator names a folder, so the file name is "".
                if (lPathSeparatorIndex < yPath.Length - 1)
                    return yPath.Substring(lPathSeparatorIndex + 1);
                else
                    return "";
            }
            else
                return yPath;
        }

        /// <summary>
        /// Removes at most one trailing separator. A path that is just the separator becomes "".
        /// </summary>
        public string PathStripEndingSeparator(string yPath)
        {
            string lresult = yPath;

            //Cut off the trailing separator from directory name, as this messes up the path calulation when creating subdirectories.
            if (lresult.EndsWith(PathSeparator))
            {
                if (lresult.Length > 1)
                    lresult = lresult.Substring(0, lresult.Length - 1);
                else
                    lresult = "";
            }

            return lresult;
        }

        /// <summary>
        /// Searches the whole path for the extension separator. "a\b.sql" gives "sql", and a path
        /// ending in that separator gives "".
        /// </summary>
        public string PathGetExtension(string yPath)
        {
            // Get me the extension of yPath, e.g. "sql" or "doc".

            int lExtensionSeparatorIndex = yPath.LastIndexOf(Settings.PathExtensionSeparator);
            if (lExtensionSeparatorIndex >= 0)
            {
                if (lExtensionSeparatorIndex < yPath.Length - 1)
                    return yPath.Substring(lExtensionSeparatorIndex + 1);
                else
                    return "";
            }
            else
                return "";
        }

        public void DirectoryEnsure(string yRelPath, TransactionProvider yTProvider, TransactionManager yTMan)
        {

            string lPath = PathCombine(RootPath, yRelPath);

            //Cut off the trailing separator from directory name, as this messes up the path calulation when creating subdirectories.
            lPath = PathStripEndingSeparator(lPath);

            DirectoryEnsureAbsolute(lPath, yTProvider, yTMan);
        }

        public bool DirectoryExists(string yRelPath, TransactionProvider yTProvider, TransactionManager yTMan)
        {

            string lPath = PathCombine(RootPath, yRelPath);

            //Cut off the trailing separator from directory name, as this messes up the path calulation when creating subdirectories.
            lPath = PathStripEndingSeparator(lPath);

            return DirectoryExistsAbsolute(lPath, yTProvider, yTMan);
        }

        public void DirectoryRemove(string yRelPath, TransactionProvider yTProvider, TransactionManager yTMan)
        {

            string lFullPathName = PathCombine(RootPath, yRelPath);

            if (DirectoryExistsAbsolute(lFullPathName, yTProvider, yTMan))
            {
                DirectoryDeleteAbsolute(lFullPathName, yTProvider, yTMan);
            }
        }

        /// <summary>
        /// Any existing file is deleted first, so the returned stream starts empty. Unlike
        /// FileOpen, the parent folder chain is not created here.
        /// </summary>
        public System.IO.Stream FileCreate(string yRelPath, TransactionProvider yTProvider, TransactionManager yTMan)
        {
            if (FileExists(yRelPath, yTProvider, yTMan))
            {
                FileDelete(yRelPath, yTProvider, yTMan);
            }

            string lAbsolutePath = PathCombine(RootPath, yRelPath);

            return FileCreateAbsolute(lAbsolutePath, yTProvider, yTMan);
        }

        /// <summary>
        /// Defaults to ReadWrite access and FileShare.None, which holds the file exclusively while
        /// the stream is open.
        /// </summary>
        public System.IO.Stream FileOpen(string yRelPath, System.IO.FileMode yFileMode, TransactionProvider yTProvider, TransactionManager yTMan)
        {
            return FileOpen(yRelPath, yFileMode, FileAccess.ReadWrite, FileShare.None, yTProvider, yTMan);
        }

        /// <summary>
        /// Defaults to FileShare.None, so no other stream can open the file while this one is open.
        /// </summary>
        public System.IO.Stream FileOpen(string yRelPath, System.IO.FileMode yFileMode, System.IO.FileAccess yFileAccess, TransactionProvider yTProvider, TransactionManager yTMan)
        {
            return FileOpen(yRelPath, yFileMode, yFileAccess, FileShare.None, yTProvider, yTMan);

        }

        public System.IO.Stream FileOpen(string yRelPath, System.IO.FileMode yFileMode, System.IO.FileAccess yFileAccess, System.IO.FileShare yFileShare, TransactionProvider yTProvider, TransactionManager yTMan)
        {
            string lAbsolutePath = PathCombine(RootPath, yRelPath);
            string lAbsoluteDirPath = PathGetDirectoryName(lAbsolutePath);

            // The parent folder chain is created before opening, so FileMode.Create or
            // OpenOrCreate does not fail on a missing folder.
            DirectoryEnsureAbsolute(lAbsoluteDirPath, yTProvider, yTMan);

            return FileOpenAbsolute(lAbsolutePath, yFileMode, yFileAccess, yFileShare, yTProvider, yTMan);
        }

        public void FileDelete(string yRelPath, TransactionProvider yTProvider, TransactionManager yTMan)
        {
            if (FileExists(yRelPath, yTProvider, yTMan))
            {
                string lAbsoluteFilePath = PathCombine(RootPath, yRelPath);
                FileDeleteAbsolute(lAbsoluteFilePath, yTProvider, yTMan);

            }
        }

        public bool FileExists(string yRelPath, TransactionProvider yTProvider, TransactionManager yTMan)
        {
            string lAbsoluteFilePath = PathCombine(RootPath, yRelPath);

            string lAbsoluteDirPath = PathGetDirectoryName(lAbsoluteFilePath);
            // The folder is checked first; && skips the file check when the folder is missing.
            return (DirectoryExistsAbsolute(lAbsoluteDirPath, yTProvider, yTMan) && FileExistsAbsolute(lAbsoluteFilePath, yTProvider, yTMan));
        }

        #region implemented using abstract operations

        /// <summary>
        /// Walks up to the first existing ancestor, or to "", then creates each missing folder on
        /// the way back, parent before child. For "R\a\b" with only "R" present, "R\a" is created
        /// first, then "R\a\b".
        /// </summary>
        public virtual void DirectoryEnsureAbsolute(string yAbsPath, TransactionProvider yTProvider, TransactionManager yTMan)
        {
            //This path is already absolute, no need for combining with root path.
            //Don't cut off the trailing separator from directory name!

            //Get me absolute path of yAbsPath - the is everythings up to last path separator.
            string lAbsPath = PathGetDirectoryName(yAbsPath);

            // ensure parent directory - recursive
            if ((lAbsPath != "") && !DirectoryExistsAbsolute(lAbsPath, yTProvider, yTMan))
                DirectoryEnsureAbsolute(lAbsPath, yTProvider, yTMan);

            // create directory
            if (!DirectoryExistsAbsolute(yAbsPath, yTProvider, yTMan))
                DirectoryCreateAbsolute(yAbsPath, yTProvider, yTMan);
        }

        #endregion
    }
}
