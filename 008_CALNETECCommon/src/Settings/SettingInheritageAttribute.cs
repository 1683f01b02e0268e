using System;

namespace CALNETEC.Common.Settings
{
    /// <summary>
    /// Use this attribute for accept/reject of property or field value of class via inheritance.
    /// </summary>
    [Serializable()]
    public class SettingInheritageAttribute : Attribute
    {
        /// <summary>
        /// Marker only; the presence of the attribute is the whole signal.
        /// </summary>
        public SettingInheritageAttribute()
        {
        }
    }
}
