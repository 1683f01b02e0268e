/*
 * Exposes package-creation metadata (mandant name, client and server versions, creation time,
 * employee name, application) as typed properties on the settings store inherited from
 * FilePackage. Each property reads and writes one or more named keys in this.Settings. Every
 * getter passes a fallback value to the two-argument indexer, and the setters fill those same
 * keys. The two version properties each split a Version across four integer keys, and the
 * application property keeps only the application's Guid.
 */
using System;
using CALNETEC.Common.Packaging;
using CALNETEC.Common.Infos;

namespace CALNETEC.DataTransfer.Transfer
{
    [Serializable()]
    public class EDTTransferPackage : CALNETEC.Common.Packaging.FilePackage
    {
        #region Constructor

        public EDTTransferPackage()
            : base()
        {
        }
        #endregion


        #region Settings

        public string PackageCreatedMandantName
        {
            // The cast assumes the stored object is a string, which the setter guarantees when it
            // is the only writer of this key.
            get { return (string)this.Settings["PackageCreatedMandantName", ""]; }
            set { this.Settings["PackageCreatedMandantName"] = value; }
        }

        /// <summary>
        /// The getter rebuilds a Version from four integer keys. If none are stored, the 0
        /// fallbacks give 0.0.0.0.
        /// </summary>
        public Version PackageCreatedClientVersion
        {
            get
            {
                Int32 yMajor = (int)this.Settings["PackageCreatedClientVersionMajor", 0];
                Int32 yMinor = (int)this.Settings["PackageCreatedClientVersionMinor", 0];
                Int32 yBuild = (int)this.Settings["PackageCreatedClientVersionBuild", 0];
                Int32 yRevision = (int)this.Settings["PackageCreatedClientVersionRevision", 0];

                // A stored Build of -1 means a two-part Version was saved. For example, setting
                // 2.1 stores 2, 1, -1, -1, and the getter returns 2.1 rather than throwing on a
                // negative component.
                if (yBuild < 0) return new Version(yMajor, yMinor);
                // Build is valid but Revision is -1, so a three-part Version was saved: 2.1.5
                // stores 2, 1, 5, -1 and reads back as 2.1.5.
                if (yRevision < 0) return new Version(yMajor, yMinor, yBuild);
                return new Version(yMajor, yMinor, yBuild, yRevision);
            }
            // A Version built with fewer parts has -1 for Build and Revision. Those values are
            // stored as they are, and the getter builds a Version with as many parts again.
            set
            {
                this.Settings["PackageCreatedClientVersionMajor"] = value.Major;
                this.Settings["PackageCreatedClientVersionMinor"] = value.Minor;
                this.Settings["PackageCreatedClientVersionBuild"] = value.Build;
                this.Settings["PackageCreatedClientVersionRevision"] = value.Revision;
            }
        }

        /// <summary>
        /// Works like PackageCreatedClientVersion under its own four keys, with the same -1
        /// handling for Build and Revision.
        /// </summary>
        public Version PackageCreatedServerVersion
        {
            get
            {
                Int32 yMajor = (int)this.Settings["PackageCreatedServerVersionMajor", 0];
                Int32 yMinor = (int)this.Settings["PackageCreatedServerVersionMinor", 0];
                Int32 yBuild = (int)this.Settings["PackageCreatedServerVersionBuild", 0];
                Int32 yRevision = (int)this.Settings["PackageCreatedServerVersionRevision", 0];

                if (yBuild < 0) return new Version(yMajor, yMinor);
                if (yRevision < 0) return new Version(yMajor, yMinor, yBuild);
                return new Version(yMajor, yMinor, yBuild, yRevision);
            }
            set
            {
                this.Settings["PackageCreatedServerVersionMajor"] = value.Major;
                this.Settings["PackageCreatedServerVersionMinor"] = value.Minor;
                this.Settings["PackageCreatedServerVersionBuild"] = value.Build;
                this.Settings["PackageCreatedServerVersionRevision"] = value.Revision;
            }
        }

        public DateTime PackageCreatedDatumZeit
        {
            // DateTime.MinValue is returned when the creation time was never set.
            get { return (DateTime)this.Settings["PackageCreatedDatumZeit", DateTime.MinValue]; }
            set { this.Settings["PackageCreatedDatumZeit"] = value; }
        }


        public string PackageCreatedMitarbeiterName
        {
            get { return (string)this.Settings["PackageCreatedMitarbeiterName", ""]; }
            set { this.Settings["PackageCreatedMitarbeiterName"] = value; }
        }

        public ApplicationInfo PackageCreatedApplicationInfo
        {
            // Only the Guid is persisted, and the ApplicationInfo object is looked up again
            // through FromID on every read.
            get { return ApplicationInfo.FromID((Guid)this.Settings["PackageCreatedApplicationID", Guid.Empty]); }
            // A null assignment is stored as Guid.Empty, so the key always holds a Guid and the
            // getter's cast does not fail on a value this setter wrote.
            set { if (value != null) { this.Settings["PackageCreatedApplicationID"] = value.ID; } else { this.Settings["PackageCreatedApplicationID"] = Guid.Empty; } }
        }
        #endregion
    }
}
