//--------------------------------------------------------------
using System;
//--------------------------------------------------------------
namespace CALNETEC.Common.Packaging
{
    #region Enumerations
    /// <summary>
    /// Art einer Dateieinstellung
    /// </summary>
    [Serializable()]
    public enum FileSettingTypes
    {
        /// <summary>
        /// OptionalValue is 0, so a FileSettingTypes field that was never assigned counts as
        /// optional.
        /// </summary>
        OptionalValue = 0,
        StaticValue = 1,
        NeededValue = 2
    }
    #endregion
}
