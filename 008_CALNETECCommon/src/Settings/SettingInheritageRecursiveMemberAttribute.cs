using System;

namespace CALNETEC.Common.Settings
{

    /// <summary>
    /// This attribute sets a struct-field/property to accept <see cref="SettingInheritageAttribute">SettingInheritanceAttribute</see> inheritance via
    /// C#-Reflection by inspecting all accessible member-fields/properties.
    /// </summary>
    [Serializable()]
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class SettingInheritageRecursiveMemberAttribute : SettingInheritageAttribute
    {
        /// <summary>
        /// Allowed on properties only, once each. It derives from SettingInheritageAttribute, so a
        /// lookup for the base attribute also finds it.
        /// </summary>
        public SettingInheritageRecursiveMemberAttribute()
        {
        }
    }
}
