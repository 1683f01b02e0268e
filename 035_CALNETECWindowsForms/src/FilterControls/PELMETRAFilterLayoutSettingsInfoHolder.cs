namespace CALNETEC.Windows.Forms.FilterControls
{
    using System;
    using System.Collections.Generic;

    using CALNETEC.Windows.Forms.Settings;

    /// <summary>
    /// Stored layout of a PELMETRAFilterLayoutPanel: the container-wide flags and, per filter
    /// panel, its availability, state and lengths. The values start at the layout panel's own
    /// defaults, because only names already present in the table are read from the store.
    /// </summary>
    [Serializable]
    public class PELMETRAFilterLayoutSettingsInfoHolder : PELMETRASettingsHolder
    {
        private PELMETRAFilterPanelLayoutSettings _panelSettings;

        public PELMETRAFilterLayoutSettingsInfoHolder()
        {
            HTSettings.RegisterValue("UseCaption", true);
            HTSettings.RegisterValue("UseAutoRefresh", E2KGUIManager.GUISettings.ListControlDefaults.UseAutoRefresh);
            HTSettings.RegisterValue("AutoRefreshDelayFilterMS", 300);
            HTSettings.RegisterValue("AutoRefreshDelayTextMS", 800);
            _panelSettings = new PELMETRAFilterPanelLayoutSettings(HTSettings);
        }

        public bool UseCaption
        {
            get { return HTSettings.GetBoolean("UseCaption", true); }
            set { HTSettings.SetBoolean("UseCaption", value); }
        }

        public bool UseAutoRefresh
        {
            get { return HTSettings.GetBoolean("UseAutoRefresh", false); }
            set { HTSettings.SetBoolean("UseAutoRefresh", value); }
        }

        public int AutoRefreshDelayFilterMS
        {
            get { return HTSettings.GetInteger("AutoRefreshDelayFilterMS", 300); }
            set { HTSettings.SetInteger("AutoRefreshDelayFilterMS", value); }
        }

        public int AutoRefreshDelayTextMS
        {
            get { return HTSettings.GetInteger("AutoRefreshDelayTextMS", 800); }
            set { HTSettings.SetInteger("AutoRefreshDelayTextMS", value); }
        }

        public PELMETRAFilterPanelLayoutSettings PanelSettings
        {
            get { return _panelSettings; }
        }
    }

    /// <summary>
    /// Per-panel part of the filter layout, kept in the holder's table under the panel name:
    /// "name_Available", "name_Expanded", "name_CaptionLength", "name_ContentLength".
    /// </summary>
    [Serializable]
    public class PELMETRAFilterPanelLayoutSettings
    {
        private PELMETRASettingsHolder.PELMETRASettingsInfoHashTable _htSettings;
        private List<string> _panelNames = new List<string>();

        public PELMETRAFilterPanelLayoutSettings(PELMETRASettingsHolder.PELMETRASettingsInfoHashTable yHTSettings)
        {
            _htSettings = yHTSettings;
        }

        /// <summary>
        /// Registers the panel with its current values, so a later read finds a value of the right
        /// type under each of its names.
        /// </summary>
        public void AddPanel(PELMETRAFilterExpanderPanel yPanel)
        {
            if (!_panelNames.Contains(yPanel.Name))
            {
                _panelNames.Add(yPanel.Name);
            }
            WritePanel(yPanel);
        }

        public void ReadSettingsFromPanels(IEnumerable<PELMETRAFilterExpanderPanel> yPanels)
        {
            foreach (PELMETRAFilterExpanderPanel panel in yPanels)
            {
                if (_panelNames.Contains(panel.Name))
                {
                    WritePanel(panel);
                }
            }
        }

        /// <summary>
        /// Lengths are set before state and availability, as PELMETRAResetLayoutToDefaults does.
        /// </summary>
        public void ApplySettingsToPanels(IEnumerable<PELMETRAFilterExpanderPanel> yPanels)
        {
            foreach (PELMETRAFilterExpanderPanel panel in yPanels)
            {
                if (_panelNames.Contains(panel.Name))
                {
                    panel.CaptionLength = _htSettings.GetInteger(panel.Name + "_CaptionLength", panel.CaptionLength);
                    panel.ContentLength = _htSettings.GetInteger(panel.Name + "_ContentLength", panel.ContentLength);
                    panel.Expanded = _htSettings.GetBoolean(panel.Name + "_Expanded", panel.Expanded);
                    panel.Available = _htSettings.GetBoolean(panel.Name + "_Available", panel.Available);
                }
            }
        }

        private void WritePanel(PELMETRAFilterExpanderPanel yPanel)
        {
            _htSettings.SetBoolean(yPanel.Name + "_Available", yPanel.Available);
            _htSettings.SetBoolean(yPanel.Name + "_Expanded", yPanel.Expanded);
            _htSettings.SetInteger(yPanel.Name + "_CaptionLength", yPanel.CaptionLength);
            _htSettings.SetInteger(yPanel.Name + "_ContentLength", yPanel.ContentLength);
        }
    }
}
