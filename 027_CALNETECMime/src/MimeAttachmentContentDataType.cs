using System;

namespace CALNETEC.Mime
{
    /// <summary>
    /// Art des Inhalts eines Attachments
    /// </summary>
    [Serializable]
    public enum MimeAttachmentContentDataType
    {
        /// <summary>
        /// Nicht festgelegt
        /// </summary>
        Undefined,
        /// <summary>
        /// Textinhalt
        /// </summary>
        Text,
        /// <summary>
        /// Binärinhalt
        /// </summary>
        Binary
    }
}
