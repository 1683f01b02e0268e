using System;

namespace CALNETEC.Mime
{
    /// <summary>
    /// Art einer Benachrichtigung (Zustell- oder Lesebestätigung), die eine Message darstellt
    /// </summary>
    /// <remarks>
    /// The order is the rank: MimeBody keeps the highest kind found, and the last member is the
    /// bound at which its search stops. Each kind tells of more progress than the ones before it.
    /// </remarks>
    [Serializable]
    public enum MimeDispositionNotificationType
    {
        /// <summary>
        /// Keine Benachrichtigung
        /// </summary>
        Undefined,
        /// <summary>
        /// Nicht zugestellt (Delivery Status "failed")
        /// </summary>
        NonDelivery,
        /// <summary>
        /// Weitergeleitet (Delivery Status "relayed"/"expanded")
        /// </summary>
        DeliveryRelayed,
        /// <summary>
        /// Zugestellt (Delivery Status "delivered")
        /// </summary>
        DeliveryReport,
        /// <summary>
        /// Ungelesen gelöscht (Disposition "deleted")
        /// </summary>
        NonReadReport,
        /// <summary>
        /// Gelesen (Disposition "displayed")
        /// </summary>
        ReadReport
    }
}
