namespace CALNETEC.Common.WindowsStorage
{
    using System;

    using CALNETEC.Common.WindowsStorage.Native.NativeStorage;

    /// <summary>
    /// Ein Anhang einer MSG-Nachricht ("__attach_version1.0_"-Storage).
    /// </summary>
    [Serializable]
    public sealed class MSGAttachment : MSGStorage
    {
        internal MSGAttachment(IStorage yStorage) : base(yStorage, Guid.Empty)
        {
        }

        /// <summary>
        /// Der lange Dateiname, ersatzweise der kurze (8.3) und zuletzt der Anzeigename des Anhangs.
        /// </summary>
        public String Filename
        {
            get
            {
                String filename = this.GetMapiPropertyString(PR_ATTACH_LONG_FILENAME);
                if (filename == "")
                {
                    filename = this.GetMapiPropertyString(PR_ATTACH_FILENAME);
                }
                if (filename == "")
                {
                    filename = this.GetMapiPropertyString(PR_DISPLAY_NAME);
                }
                return filename;
            }
        }
    }
}
