using System;

namespace CALNETEC.Mime
{
    /// <summary>
    /// Art eines Eintrags in einer MimeMailAddressCollection
    /// </summary>
    [Serializable]
    public enum MimeMailAddressType
    {
        /// <summary>
        /// Einzelne Adresse außerhalb einer Gruppe
        /// </summary>
        SingleAddress,
        /// <summary>
        /// Anzeigename einer Gruppe ("Team:")
        /// </summary>
        GroupDisplayName,
        /// <summary>
        /// Adresse innerhalb einer Gruppe
        /// </summary>
        GroupMember
    }
}
