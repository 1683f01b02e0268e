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
}
