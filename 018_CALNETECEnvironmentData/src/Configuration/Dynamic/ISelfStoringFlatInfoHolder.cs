/*
 * Declares a key-based store for configuration values, a choice between full and changed-only
 * saving, and a delegate signature for change notices.
 */
using System;

namespace CALNETEC.Environment.Data.Configuration.Dynamic
{
    public enum DynamicConfigSaveMode
    {
        FullSave,
        SaveOnlyChanged
    }

    public delegate void DynamicInfoWasChangedDelegate(string yInfoName, object newInfo);

    public interface ISelfStoringFlatInfoHolder
    {
        void SetInfo(string yKeyName, object yWert);
        object GetInfo(string yKeyName);
        DynamicConfigurationDataHolder DataHolder { get; }
    }
}
