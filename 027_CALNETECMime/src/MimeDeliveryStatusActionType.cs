using System;

namespace CALNETEC.Mime
{
    /// <summary>
    /// Der Action-Wert eines Empfängers in einem message/delivery-status, https://tools.ietf.org/html/rfc3464#section-2.3.3
    /// </summary>
    /// <remarks>
    /// The order is the rank that MimeBody compares: the highest action found wins.
    /// </remarks>
    [Serializable]
    public enum MimeDeliveryStatusActionType
    {
        /// <summary>
        /// Kein Action-Feld
        /// </summary>
        Undefiniert,
        /// <summary>
        /// Action-Feld mit unbekanntem Wert (auch "delayed")
        /// </summary>
        Unbekannt,
        /// <summary>
        /// "failed"
        /// </summary>
        NichtZugestellt,
        /// <summary>
        /// "relayed" oder "expanded"
        /// </summary>
        Weitergeleitet,
        /// <summary>
        /// "delivered"
        /// </summary>
        Zugestellt
    }
}
