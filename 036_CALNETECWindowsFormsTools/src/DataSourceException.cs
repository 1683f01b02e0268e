/*
 * Declares an exception type whose two constructors pass a message, and optionally a cause, to
 * Exception.
 */
using System;

namespace CALNETEC.Windows.Forms.Tools
{
    public class DataSourceException : Exception
    {
        /// <summary>
        /// The cause stays reachable through InnerException.
        /// </summary>
        public DataSourceException(string message, Exception inner)
            : base(message, inner)
        {
        }

        public DataSourceException(string message)
            : base(message)
        {
        }
    }
}
