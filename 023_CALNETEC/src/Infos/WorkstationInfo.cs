using System;

namespace CALNETEC.Common.Infos
{
    /// <summary>
    /// Arbeitsstation (C/S Programminformationen): ID und Name der Arbeitsstation.
    /// </summary>
    [Serializable()]
    public class WorkstationInfo
    {
        #region Statics

        /// <summary>
        /// Build of the .NET Framework 1.1 with Service Pack 1 (1.1.4322.2032).
        /// </summary>
        private static readonly Version _netFrameworkSP1Version = new Version(1, 1, 4322, 2032);

        /// <summary>
        /// True if the runtime this program runs on is at least the .NET Framework 1.1 with Service Pack 1.
        /// </summary>
        public static bool NetFrameworkSP1Installed
        {
            get { return System.Environment.Version >= _netFrameworkSP1Version; }
        }

        #endregion

        #region private members

        private Guid _id = Guid.Empty;
        private string _name = string.Empty;
        private string _substitutionGroup = null;

        #endregion

        #region public members

        /// <summary>
        /// ID.
        /// </summary>
        public Guid ID
        {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// Name.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// Name der SubstitutionGroup (in der Workstationliste als Alias verzeichnet), sonst null.
        /// </summary>
        public string SubstitutionGroup
        {
            get { return _substitutionGroup; }
            set { _substitutionGroup = value; }
        }

        #endregion
    }
}
