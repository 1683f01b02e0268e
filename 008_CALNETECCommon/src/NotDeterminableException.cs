using System;
using System.Runtime.Serialization;

#region Usings

#endregion

namespace CALNETEC.Common
{
    /// <summary>
    ///     Fehler bei Programmausführung, Inhalte sind nicht feststellbar (z.B. im readonly-Modus)
    /// </summary>
    [Serializable]
    public class NotDeterminableException : Exception
    {
        /// <summary>
        /// Not part of the serialized data, so a deserialized instance has ExternalId "".
        /// </summary>
        private string _externalId = "";

        /// <summary>
        /// Private, so every instance is created with a message.
        /// </summary>
        private NotDeterminableException()
        {
        }

        /// <summary>
        ///     Ausnahme mit Text
        /// </summary>
        /// <param name="yMessage">Meldungstext</param>
        /// <param name="yExternalId">ExternalID, auf die sich die Exception bezieht</param>
        /// <param name="yInnerException"></param>
        public NotDeterminableException(String yMessage, string yExternalId = "", Exception yInnerException = null)
            : base(yMessage, yInnerException)
        {
            // An ID rejected by IsNullOrEmptyTrimmed is ignored, leaving ExternalId at "".
            if (!StringHelpers.IsNullOrEmptyTrimmed(yExternalId))
                _externalId = yExternalId;
        }

        ///<summary>
        ///</summary>
        ///<param name="info"></param>
        ///<param name="context"></param>
        protected NotDeterminableException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        ///     ExternalID, auf die sich die Exception bezieht (kann empty sein)
        /// </summary>
        public string ExternalId
        {
            get { return _externalId; }
        }
    }
}
