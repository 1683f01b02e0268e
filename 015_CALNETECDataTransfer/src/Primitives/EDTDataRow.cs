using System;
using System.Xml.Serialization;

using CALNETEC.Common;
using CALNETEC.Common.Exceptions;

namespace CALNETEC.DataTransfer.Primitives {
    #region HandleEDTDataRowDelegate

    /// <summary>
    /// ySender is the object that raised the row event.
    /// </summary>
    public delegate void HandleEDTDataRowDelegate(EDTDataRow yRow, Object ySender);

    #endregion

    #region class EDTDataRow

    /// <summary>
    /// One row of an <see cref="EDTDataTable"/>: its column values by name.
    /// </summary>
    [Serializable]
    [XmlType(Namespace = EDTXml.Namespace)]
    public class EDTDataRow
    {
        private EDTDataFieldCollection _fields = new EDTDataFieldCollection();

        /// <summary>
        /// The column values; Fields["Name"] gives the value, null for a missing column or a NULL value.
        /// </summary>
        [XmlElement("Field")]
        public EDTDataFieldCollection Fields
        {
            get { return _fields; }
        }
    }

    #endregion
}
