using System;

namespace CALNETEC.Mime
{
    /// <summary>
    /// Die Angaben zu einem Empfänger (per-recipient fields) aus einem message/delivery-status,
    /// https://tools.ietf.org/html/rfc3464#section-2.3
    /// </summary>
    [Serializable]
    public class MimeReportDeliveryStatusRecord
    {
        private MimeDeliveryStatusActionType _actionType = MimeDeliveryStatusActionType.Undefiniert;

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="yFields">die Felder des Empfängerblocks</param>
        internal MimeReportDeliveryStatusRecord(MimeHeadersCollection yFields)
        {
            string action = yFields.GetFirstHeaderContent("Action").Trim();
            if (!action.Equals(string.Empty))
            {
                switch (action.ToLowerInvariant())
                {
                    case "failed":
                        _actionType = MimeDeliveryStatusActionType.NichtZugestellt;
                        break;
                    case "relayed":
                    case "expanded":
                        _actionType = MimeDeliveryStatusActionType.Weitergeleitet;
                        break;
                    case "delivered":
                        _actionType = MimeDeliveryStatusActionType.Zugestellt;
                        break;
                    default:
                        // "delayed" and unknown values.
                        _actionType = MimeDeliveryStatusActionType.Unbekannt;
                        break;
                }
            }
        }

        /// <summary>
        /// Was mit der Nachricht für diesen Empfänger geschah
        /// </summary>
        public MimeDeliveryStatusActionType ActionType
        {
            get { return _actionType; }
        }
    }
}
