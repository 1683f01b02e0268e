using System;

namespace CALNETEC.Mime
{
    /// <summary>
    /// Eine Nachrichtenpriorität
    /// </summary>
    [Serializable]
    public enum MimeMessagePriorityTyp
    {
        /// <summary>
        /// Undefiniert
        /// </summary>
        Undefined,
        /// <summary>
        /// Low
        /// </summary>
        Low,
        /// <summary>
        /// Normal
        /// </summary>
        Normal,
        /// <summary>
        /// High
        /// </summary>
        High
    }
}
