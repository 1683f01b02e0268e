/*
 * Defines the system-scope GUI configuration as a settings holder with four named groups of
 * boolean options, each a PELMETRASettingsHashTable registered in the constructor. Export builds a
 * switch tree with one header per group and one switch per stored value. The header and switch
 * texts come from Description and ImageKeyPath attributes, read by reflection. Import copies
 * checked states back, but only into groups and keys that already exist. The persister holder
 * object is created as a variant whose OnLockReadWriteSettingsHolder returns true. After every
 * restore or save, the two web-browser values are copied into static defaults on
 * PELMETRAWebBrowserControl.
 */
using System;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.Images;

namespace CALNETEC.Windows.Forms.Settings
{
    [Serializable]
    public class PELMETRAConfigurationSettings : PELMETRASettingsHolder
    {
        /// <summary>
        /// Replaces the default holder object with the locking variant defined below.
        /// </summary>
        protected override PELMETRASettingsHolderObject OnPELMETRACreatePersisterHolderObject() => new PELMETRASettingsHolderObjectWithLock(this);

        /// <summary>
        /// If the settings have never been restored and a PersisterJIT exists, they are read from
        /// the store first, so the export shows stored values rather than constructor defaults. The
        /// loop treats each top-level entry as a PELMETRASettingsHashTable and each inner value as
        /// a bool.
        /// </summary>
        public PELMETRASettingsSwitchCollection ExportToPELMETRASettingsSwitchCollection()
        {
            if (!IsSettingsRestoredOnce && PersisterJIT != null) PersisterJIT.ReadFromSettingsStore();
            var c = new PELMETRASettingsSwitchCollection(DisplayNameHRI, ScopeTyp, ObjectKeyName);
            foreach (var no in NameObjectPairs)
            {
                // Attributes are looked up by the property whose name equals the registered key.
                // For example, the key "ListControls" finds the ListControls property, whose
                // attributes supply its description and "CONTROLS.CheckedList". This is why the
                // keys in the constructor match the property names.
                string sDescription = PELMETRAReflectionHelpers.GetPropertyAttribute(this, no.Name, "Description");
                string sImageKeyPath = PELMETRAReflectionHelpers.GetPropertyAttribute(this, no.Name, "ImageKeyPath");
                var sw0 = c.Root.AddHeader(no.Name, sDescription, sImageKeyPath);
                var c0 = no.ValueAs<PELMETRASettingsHashTable>();
                foreach (var v in c0.NameObjectPairs)
                {
                    // Inner descriptions come from the group class's property of the same name,
                    // for example EnterKeyUseTimer on PELMETRAListControlConfig.
                    sDescription = PELMETRAReflectionHelpers.GetPropertyAttribute(c0, v.Name, "Description");
                    sw0.AddSwitch(v.Name, sDescription, v.ValueAs<bool>());
                }
            }
            return c;
        }
        /// <summary>
        /// Top-level switches are matched to groups by name. Unknown names, values that are not
        /// hash tables, and keys not already present are all skipped, so an import never adds keys.
        /// Nothing is written to the store here.
        /// </summary>
        public void ImportFromPELMETRASettingsSwitchCollection(PELMETRASettingsSwitchCollection c)
        {
            foreach (var sw0 in c.Root.Switches)
            {
                var ht = this.HTSettings[sw0.Name] as PELMETRASettingsHashTable;
                if (ht != null)
                {
                    foreach (var sw1 in sw0.Switches)
                    {
                        if (ht.Contains(sw1.Name))
                        {
                            ht[sw1.Name] = sw1.Checked;
                        }
                    }
                }
            }
        }

        [Serializable]
        public class PELMETRASettingsHolderObjectWithLock : PELMETRASettingsHolderObject
        {
            /// <summary>
            /// Always true for this variant, whatever the LockReadWriteHolder option holds.
            /// </summary>
            protected override bool OnLockReadWriteSettingsHolder => true;

            public PELMETRASettingsHolderObjectWithLock(PELMETRASettingsHolder yHolder) : base(yHolder) { }
        }

        public class PELMETRARichTextBoxConfig : PELMETRASettingsHashTable
        {
            [System.ComponentModel.Description("Soll die Property 'WordWrap' anstelle RightMargin.LimitToVisibleCore verwendet werden?")]
            public bool RightMarginUseWordWrap
            {
                // The cast unboxes the stored value. The constructor stores false, so the key
                // exists before any read and the Contains check in import finds it.
                get { return (bool)this["RightMarginUseWordWrap"]; }
                set { this["RightMarginUseWordWrap"] = value; }
            }

            public PELMETRARichTextBoxConfig()
            {
                this.RightMarginUseWordWrap = false;
            }
        }

        [Serializable]
        public class PELMETRASettingsManagerConfig : PELMETRASettingsHashTable
        {
            [System.ComponentModel.Description("Sollen Zugriffe(Read/Write) auf die SettingsEinträge(InfoNode-Records) zusätzlich gelocked werden?")]
            public bool LockReadWriteHolder
            {
                // Stored as an option like the others, but the locking variant above does not read
                // it.
                get { return (bool)this["LockReadWriteHolder"]; }
                set { this["LockReadWriteHolder"] = value; }
            }

            [ImageKeyPathAttribute("CONTROLS.CheckedList")]
            public PELMETRASettingsManagerConfig()
            {
                this.LockReadWriteHolder = false;
            }
        }

        [Serializable]
        public class PELMETRAListControlConfig : PELMETRASettingsHashTable
        {
            [System.ComponentModel.Description("Effektive Spaltenbreite Sofort rückeintragen?")]
            public bool CheckMinMaxAfterColumnChange
            {
                get { return (bool)this["CheckMinMaxAfterColumnChange"]; }
                set { this["CheckMinMaxAfterColumnChange"] = value; }
            }

            [System.ComponentModel.Description("Taste Enter(Eingabe) erst im KeyUp-behandeln?")]
            public bool EnterKeyHandlingInKeyUp
            {
                get { return (bool)this["EnterKeyHandlingInKeyUp"]; }
                set { this["EnterKeyHandlingInKeyUp"] = value; }
            }

            [System.ComponentModel.Description("Enter in Timerevent(200ms/this.PELMETRAConfig.EnterKeyTimerDelayMs) behandeln?")]
            public bool EnterKeyUseTimer
            {
                get { return (bool)this["EnterKeyUseTimer"]; }
                set { this["EnterKeyUseTimer"] = value; }
            }

            [System.ComponentModel.Description("ListFilter: Automatische Suche unterdrücken?")]
            public bool SuppressAutoRefresh
            {
                get { return (bool)this["SuppressAutoRefresh"]; }
                set { this["SuppressAutoRefresh"] = value; }
            }

            /// <summary>
            /// All four options start as false, so each key exists and export has a bool for every
            /// switch.
            /// </summary>
            public PELMETRAListControlConfig()
            {
                this.CheckMinMaxAfterColumnChange = false;
                this.EnterKeyHandlingInKeyUp = false;
                this.EnterKeyUseTimer = false;
                this.SuppressAutoRefresh = false;
            }
        }

        [Serializable]
        public class PELMETRAWebBrowserControlConfig : PELMETRASettingsHashTable
        {
            [System.ComponentModel.Description("ApplicationDoEvents unterdrücken?")]
            public bool SkipApplicationDoEvents
            {
                get { return (bool)this["SkipApplicationDoEvents"]; }
                set { this["SkipApplicationDoEvents"] = value; }
            }

            [System.ComponentModel.Description("Initiales Wechseln zu URL about:blank unterdrücken?")]
            public bool SkipInitialAboutBlank
            {
                get { return (bool)this["SkipInitialAboutBlank"]; }
                set { this["SkipInitialAboutBlank"] = value; }
            }

            public PELMETRAWebBrowserControlConfig()
            {
                this.SkipApplicationDoEvents = false;
                this.SkipInitialAboutBlank = false;
            }
        }

        [System.ComponentModel.Description("Einstellungen für die PELMETRARichTextBox")]
        [ImageKeyPathAttribute("CONTROLS.TextField")]
        public PELMETRARichTextBoxConfig RichTextBox { get { return (this.HTSettingsEnsured["RichTextBox"] as PELMETRARichTextBoxConfig); } }

        [System.ComponentModel.Description("Einstellungen für die PELMETRAListControls")]
        [ImageKeyPathAttribute("CONTROLS.CheckedList")]
        public PELMETRAListControlConfig ListControls { get { return (this.HTSettingsEnsured["ListControls"] as PELMETRAListControlConfig); } }

        [System.ComponentModel.Description("Einstellungen für die PELMETRAWebBrowserControl")]
        [ImageKeyPathAttribute("COMMON.Web")]
        public PELMETRAWebBrowserControlConfig WebBrowserControl { get { return (this.HTSettingsEnsured["WebBrowserControl"] as PELMETRAWebBrowserControlConfig); } }

        [System.ComponentModel.Description("Einstellungen für den PELMETRASettings-Manager")]
        [ImageKeyPathAttribute("COMMON.Options")]
        public PELMETRASettingsManagerConfig SettingsManager { get { return (this.HTSettingsEnsured["SettingsManager"] as PELMETRASettingsManagerConfig); } }

        /// <summary>
        /// Export iterates this non-ensured view of the settings table.
        /// </summary>
        public PELMETRANameObjectPair[] NameObjectPairs => this.HTSettings.NameObjectPairs;

        public PELMETRANameObjectPair[] NameObjectPairsEnsured => this.HTSettingsEnsured.NameObjectPairs;

        /// <summary>
        /// Base arguments give the System scope, the object key name, the display text and the
        /// header image. The four registered keys below match the property names that the
        /// reflection lookups in export rely on.
        /// </summary>
        public PELMETRAConfigurationSettings() :
            base(PELMETRAInfoScopeType.System, "PELMETRAConfigurationSettings", "CALNETEC.net Basis-Einstellungen der Oberfläche(System)", PELMETRAImageNames.COMMON.Designer)
        {
            RegisterObject("SettingsManager", new PELMETRAConfigurationSettings.PELMETRASettingsManagerConfig());
            RegisterObject("ListControls", new PELMETRAConfigurationSettings.PELMETRAListControlConfig());
            RegisterObject("WebBrowserControl", new PELMETRAConfigurationSettings.PELMETRAWebBrowserControlConfig());
            RegisterObject("RichTextBox", new PELMETRAConfigurationSettings.PELMETRARichTextBoxConfig());
        }

        /// <summary>
        /// Copies the web-browser options into static defaults, so code reading those statics sees
        /// the restored values.
        /// </summary>
        public override void OnAfterRestoreSettings()
        {
            base.OnAfterRestoreSettings();
            PELMETRAWebBrowserControl.DEFAULT_SKIPAPPLICATIONDOEVENTS = this.WebBrowserControl.SkipApplicationDoEvents;
            PELMETRAWebBrowserControl.DEFAULT_SKIPINITIALABOUTBLANK = this.WebBrowserControl.SkipInitialAboutBlank;
        }

        /// <summary>
        /// Repeats the copy after saving, so the statics follow whichever of restore or save ran
        /// last.
        /// </summary>
        public override void OnAfterSaveSettings()
        {
            base.OnAfterSaveSettings();
            PELMETRAWebBrowserControl.DEFAULT_SKIPAPPLICATIONDOEVENTS = this.WebBrowserControl.SkipApplicationDoEvents;
            PELMETRAWebBrowserControl.DEFAULT_SKIPINITIALABOUTBLANK = this.WebBrowserControl.SkipInitialAboutBlank;
        }
    }
}
