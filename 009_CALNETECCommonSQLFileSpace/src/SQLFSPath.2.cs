using System;
using CALNETEC.Common;
using CALNETEC.Common.SQL.FileSpace;

namespace CALNETEC.Common.SQL.FileSpace
{
    /// <summary>
    /// Summary description for SQLFSPath.
    /// </summary>
    public class SQLFSPath
    {
        /// <summary>
        /// Paths in the file space start with this prefix; StripRootPrefix compares it against the
        /// upper-cased path, so it has to stay in upper case to match.
        /// </summary>
        public static string RootPrefix = "SQLFS:";

        /// <summary>
        /// The helpers below use this character in only some places: GetDirectoryName and
        /// GetFileName use it, while EnsureSeparator and EnsureNoSeparator use a literal backslash.
        /// </summary>
        public static char PathSeparatorChar = '\\';

        /// <summary>
        /// Gets the separator as string.
        /// </summary>
        /// <value></value>
        public static string PathSeparator
        {
            get { return new String(SQLFSPath.PathSeparatorChar, 1); }
        }

        /// <summary>
        /// Gets the root directory path.
        /// </summary>
        /// <value></value>
        public static string RootDirectoryPath
        {
            // With the defaults this gives "SQLFS:\".
            get { return SQLFSPath.RootPrefix + SQLFSPath.PathSeparatorChar.ToString(); }
        }

        /// <summary>
        /// Concats both paths.
        /// </summary>
        /// <param name="yPath1">First path.</param>
        /// <param name="yPath2">Second path</param>
        /// <returns>The combined path.</returns>
        public static string Combine(string yPath1, string yPath2)
        {
            // Exactly one separator is placed between the parts only when yPath2 has no leading
            // separator; "A\" + "\B" gives "A\\B".
            return EnsureSeparator(yPath1) + yPath2;
        }

        /// <summary>
        /// Strips the virtual sqlfs root portion of the path.
        /// </summary>
        /// <param name="yPath">Path.</param>
        /// <returns>Same path without root prefix.</returns>
        public static string StripRootPrefix(string yPath)
        {
            // The match ignores case, so "sqlfs:\x" becomes "\x". The leading separator stays in
            // the result.
            if (yPath.ToUpperInvariant().StartsWith(SQLFSPath.RootPrefix))
            {
                return StringHelpers.Substring(yPath, SQLFSPath.RootPrefix.Length);
            }
            else
            {
                return yPath;
            }
        }

        /// <summary>
        /// Adds a path seperator to the end of the path, if it is not already there.
        /// </summary>
        /// <param name="yPath">Path.</param>
        /// <returns>The given path with ensured directory seperator.</returns>
        public static string EnsureSeparator(string yPath)
        {
            string vPath = yPath;
            if (!yPath.EndsWith("\\"))
            {
                vPath = vPath + "\\";
            }//if
            return vPath;
        }

        /// <summary>
        /// Removes a path seperator from the end of the path, if it is there.
        /// </summary>
        /// <param name="yPath">Path.</param>
        /// <returns>The given path without directory seperator at the end.</returns>
        public static string EnsureNoSeparator(string yPath)
        {
            // Removes every trailing backslash, not just one, so "SQLFS:\\" becomes "SQLFS:".
            return yPath.TrimEnd("\\".ToCharArray());
        }

        /// <summary>
        /// Gets the directory part of a path, or returns the given path, if it has no directory seperator in it.
        /// </summary>
        /// <param name="yPath">Path</param>
        /// <returns>The directory path of the path or the path itself.</returns>
        public static string GetDirectoryName(string yPath)
        {
            int vLastPathSeparatorIndex = yPath.LastIndexOf(SQLFSPath.PathSeparator);

            if (vLastPathSeparatorIndex >= 0)
            {
                // A separator at index 0 means the path sits directly under the root, as in
                // "\a.txt", so it has no directory part and an empty string comes back.
                if ((vLastPathSeparatorIndex > 0))
                {
                    return yPath.Substring(0, vLastPathSeparatorIndex);
                }
                else
                {//Has only one PathSeparatorChar at the beginning (root dir of given drive).
                    return "";
                }
            }
            else
            {//Has no seperator and therefore has no path.
                // A path with no separator comes back unchanged, so a bare file name is returned
                // as its own directory name.
                return yPath;
            }//if
        }

        /// <summary>
        /// Gets the file name and extension of a path, or returns the given path, if it has no directory seperator in it.
        /// </summary>
        /// <param name="yPath">Path</param>
        /// <returns>The file name part of the path or the path itself.</returns>
        public static string GetFileName(string yPath)
        {
            int vLastPathSeparatorIndex = yPath.LastIndexOf(SQLFSPath.PathSeparator);

            if (vLastPathSeparatorIndex >= 0)
            {
                // A trailing separator means the path names a directory, so the file name is
                // empty; "a\b\" gives "" and "a\b.txt" gives "b.txt".
                if ((vLastPathSeparatorIndex < yPath.Length - 1))
                {
                    return yPath.Substring(vLastPathSeparatorIndex + 1);
                }
                else
                {//Last character of path is a sperator (specified path does not have a file name part)
                    return "";
                }
            }
            else
            {//Has no seperator and therefore has no file part.
                return yPath;
            }//if
        }

    }
}
