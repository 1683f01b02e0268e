/*
 * Wraps a PELMETRASettingsHolder that owns the tab configuration registered under the key
 * "TabConfig". The holder is created by the first call to SetInfoNodeScopeAndPath, and later calls
 * are ignored. Read and write hand the holder to the global settings store and are skipped when no
 * holder exists or its ObjectKeyName is empty.
 */
using System;

using CALNETEC.Windows.Forms;
using CALNETEC.Windows.Forms.Settings;

namespace CALNETEC.Windows.Forms.SideBars
{
  /////////////////////////////////////////////////////////////////////
  // Config for GroupTabControl
  /////////////////////////////////////////////////////////////////////
  [Serializable]
  public class PELMETRASideBarGroupTabInfoHolder
  {
    public PELMETRASideBarGroupTabInfoHolder()
    {
    }    
    /// <summary>
    /// Stays null until SetInfoNodeScopeAndPath; Config, ReadFromSettingsStore and
    /// WriteToSettingsStore all treat null as nothing to do.
    /// </summary>
    private PELMETRASettingsHolder   _settingsHolder = null;
    /// <summary>
    /// Holds current Config
    /// </summary>
    public PELMETRASideBarGroupTabConfig Config
    {
      get
      {
        // Returns null when no holder exists or the "TabConfig" entry is not a
        // PELMETRASideBarGroupTabConfig.
        if(_settingsHolder != null)
          return _settingsHolder.HTSettings["TabConfig"] as PELMETRASideBarGroupTabConfig;
        else
          return null;
      }
    }
    /// <summary>
    /// Serializable Settings of Tabcontrol
    /// </summary>
    public PELMETRASettingsHolder   PELMETRASettings
    {
      get
      {
        return _settingsHolder;
      }
    }
 
    public void SetInfoNodeScopeAndPath(PELMETRAInfoScopeType yScopeTyp, string yObjectKeyPath)
    {
      // Only the first call takes effect; a later scope or path is ignored because the holder
      // already exists.
      if(this._settingsHolder == null)
      {
        this._settingsHolder = new PELMETRASettingsHolder();
        this._settingsHolder.SetInfoNodeScopeAndPath(yScopeTyp, yObjectKeyPath);
        this._settingsHolder.RegisterObject("TabConfig", new PELMETRASideBarGroupTabConfig());
      }
    }
    public void ReadFromSettingsStore()
    {
      // A holder whose ObjectKeyName is empty is neither read nor written.
      if(_settingsHolder != null && _settingsHolder.ObjectKeyName != "")
      {
        E2KGUIManager.SettingsStore.Manager.PELMETRAReadSettingsHolder(_settingsHolder);
      }
    }

    public void WriteToSettingsStore()
    {
      if(_settingsHolder != null && _settingsHolder.ObjectKeyName != "")
      {
        E2KGUIManager.SettingsStore.Manager.PELMETRAWriteSettingsHolder(_settingsHolder);
      }
    }
  }

}
