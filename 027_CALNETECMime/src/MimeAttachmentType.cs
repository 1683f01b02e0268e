using System;

namespace CALNETEC.Mime
{
    /// <summary>
    /// Art eines Attachments bzw. eines Body-Teils
    /// </summary>
    [Serializable]
    public enum MimeAttachmentType
    {
        /// <summary>
        /// Sichtbares Attachment; the zero value, so a new attachment is visible until set otherwise
        /// </summary>
        Visible,
        /// <summary>
        /// Verstecktes Attachment (inline oder message/delivery-status)
        /// </summary>
        Hidden,
        /// <summary>
        /// Container-Teil (multipart mit eigener boundary), trägt keinen eigenen Inhalt
        /// </summary>
        MetaData
    }
}
