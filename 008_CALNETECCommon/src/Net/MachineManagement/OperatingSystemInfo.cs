/*
 * An immutable value holding an OS type and a version string. Only code inside the assembly can
 * create one; MachineInfo does so from the platform id and the major and minor version numbers.
 */
using System;

namespace CALNETEC.Common.Net.MachineManagement
{
    /// <summary>
    /// Types of computer operation systems
    /// </summary>
    public struct OperatingSystemInfo
    {
        private OperatingSystemTypes _osType;
        private string _osVersion;

        #region internal
        internal OperatingSystemInfo(OperatingSystemTypes yType, string yVersion)
        {
            _osType = yType;
            _osVersion = yVersion;
        }
        #endregion

        #region properties

        /// <summary>
        /// Type of OS
        /// </summary>
        public OperatingSystemTypes OsType
        {	
            get {return _osType;}
        }
        /// <summary>
        /// Version of OS
        /// </summary>
        public string OsVersion
        {	
            get {return _osVersion;}
        }
        #endregion

        #region public

        public override string ToString()
        {
            // Formats as type followed by the version in parentheses, for example "NT (10.0)".
            return _osType.ToString() + " (" + _osVersion + ")";
        }
        #endregion

    }
}
