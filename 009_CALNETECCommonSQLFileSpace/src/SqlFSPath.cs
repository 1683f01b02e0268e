using CALNETEC.Common.SQL.FileSpace;


namespace CALNETEC.Common.SQL.FileSpace
{
    /// <summary>
    /// Summary description for SqlFSPath.
    /// </summary>
    public class SqlFSPath : SQLFSPath
    {
        /// <summary>
        /// Constructor: Initializes the instance.
        /// </summary>
        public SqlFSPath() : base()
        {
        }
    }
}
