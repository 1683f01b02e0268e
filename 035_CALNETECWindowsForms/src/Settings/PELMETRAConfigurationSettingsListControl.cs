/*
 * A list control that edits a PELMETRAConfigurationSettings through a switch collection exported
 * from it. PELMETRASetConfigHolderCollection must be called first: it exports the collection,
 * hands it to the base list and reads it in. When the control is written, edits go into that
 * collection and are then imported back into the configuration.
 */
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;

using CALNETEC.Common;

using CALNETEC.Windows.Forms.Images;

namespace CALNETEC.Windows.Forms.Settings
{
    public class PELMETRAConfigurationSettingsListControl : PELMETRASettingsSwitchesListControl
    {
        private PELMETRAConfigurationSettings _configuration;
        private PELMETRASettingsSwitchCollection _collection;

        /// <summary>
        /// Stores the configuration, exports a switch collection, shows it with the configuration's
        /// display name and designer icon, clears SettingsHolder, and finally reads the data. This
        /// method must run before OnPELMETRAWriteData, which dereferences _configuration.
        /// </summary>
        public void PELMETRASetConfigHolderCollection(PELMETRAConfigurationSettings yConfiguration)
        {
            _configuration = yConfiguration;
            _collection = _configuration.ExportToPELMETRASettingsSwitchCollection();
            PELMETRASetSettingsSwitches(_configuration.DisplayNameHRI, PELMETRAImageNames.COMMON.Designer, _collection, false);
            base.SettingsHolder = null; // Bei Config selbst ist Anzeige und Editieren eine Einheit
            PELMETRAReadData();
        }

        protected override PELMETRASettingsHolderObject OnPELMETRAGetSettingsHolderObjectForDisplay()
        {
            // The base displays the exported collection rather than the configuration object
            // itself.
            return _collection;
        }

        protected override void OnPELMETRAWriteData()
        {
            base.OnPELMETRAWriteData();
            // Until this import runs, checkbox edits exist only in _collection. The base write
            // runs first so that the collection holds the final states before they are imported.
            _configuration.ImportFromPELMETRASettingsSwitchCollection(_collection);
        }

        public PELMETRAConfigurationSettingsListControl()
        {
            Name = "PELMETRAConfigurationSettingsListControl";
            // ######################################################################
            if (CALNETECRunMode.Active)
            // ######################################################################
            {
                // The caption width is set only while CALNETECRunMode.Active is true.
                ctlSwitches.CaptionWidth = 200;
            }
        }
    }
}
