/*
 * A settings holder object whose content is a tree of settings switches, with a property root
 * named "ROOT" passed to its base. Lookups by full dotted path go through Root, which is read from
 * the base's settings table.
 */
using System;

using CALNETEC.Common;

namespace CALNETEC.Windows.Forms.Settings
{
#pragma warning disable 0067

    [Serializable]
    public class PELMETRASettingsSwitchCollection :
        PELMETRASettingsHolderObject
    {
        public PELMETRASettingsSwitchCollection(string yDisplayNameHRI, PELMETRAInfoScopeType yScopeTyp, string yObjectKeyPath)
            : base(yDisplayNameHRI, yScopeTyp, yObjectKeyPath, new PELMETRASettingsSwitch("ROOT", "Settings-Root", false))
        {
        }

        private PELMETRASettingsSwitch AddSwitch(PELMETRASettingsSwitch ySwitch)
        {
            // Stores the switch in the base's settings table under its name, replacing any entry
            // with the same name.
            PELMETRASettings.HTSettings[ySwitch.Name] = ySwitch;
            return ySwitch;
        }

        public PELMETRASettingsSwitch this[string yFullPath]
        {
            get
            {
                return GetProperty(yFullPath);
            }
        }

        public PELMETRASettingsSwitch GetProperty(string yFullPath)
        {
            // Returns null when no property in the tree has this path.
            return Root.GetSwitch(yFullPath);
        }

        public PELMETRASettingsSwitch Root
        {
            get
            {
                // "as" yields null when the entry stored under this key is not a switch, and
                // GetProperty would then fail on the null root.
                return PELMETRASettings.HTSettings[NAME_STANDARD_SETTINGS] as PELMETRASettingsSwitch;
            }
        }
    }
}
