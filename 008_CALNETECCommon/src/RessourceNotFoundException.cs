#region Usings

using System;
using System.Runtime.Serialization;

#endregion

namespace CALNETEC.Common
{
    /// <summary>
    ///     Fehler bei Programmausführung, eine Ressource wurde nicht gefunden
    /// </summary>
    [Serializable]
    public class RessourceNotFoundException : Exception
    {
        /// <summary>
        /// Exception's serialization does not include these fields, so after deserialization, e.g.
        /// across AppDomains, both IDs are Guid.Empty.
        /// </summary>
        private Guid _characteristicID = Guid.Empty;
        private Guid _characteristicParentID = Guid.Empty;

        /// <summary>
        /// Private, so every instance is created with a message.
        /// </summary>
        private RessourceNotFoundException()
        {
        }

        /// <summary>
        ///     Ausnahme mit Text
        /// </summary>
        /// <param name="yMessage">Meldungstext</param>
        /// <param name="yCharacteristicID">Kenngröße ist optional anzugeben</param>
        /// <param name="yCharacteristicParentID">übergeordnete Kenngröße ist optional anzugeben</param>
        public RessourceNotFoundException(String yMessage, Guid? yCharacteristicID = null, Guid? yCharacteristicParentID = null)
            : base(yMessage)
        {
            // An ID that is left out keeps its initial value.
            if (yCharacteristicID.HasValue)
                _characteristicID = yCharacteristicID.Value;
            if (yCharacteristicParentID.HasValue)
                _characteristicParentID = yCharacteristicParentID.Value;
        }

        ///<summary>
        ///</summary>
        ///<param name="info"></param>
        ///<param name="context"></param>
        protected RessourceNotFoundException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        ///     Kenngröße auf die sich die Exception bezieht (kann empty sein)
        /// </summary>
        public Guid CharacteristicID
        {
            get { return _characteristicID; }
        }

        /// <summary>
        /// übergeordnete Kenngröße, auf die sich die Exception bezieht (kann empty sein)
        /// </summary>
        public Guid CharacteristicParentID
        {
            get { return _characteristicParentID; }
        }
    }
}
