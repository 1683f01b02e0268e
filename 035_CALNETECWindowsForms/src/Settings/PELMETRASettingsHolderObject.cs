#define EXPLICIT_REGISTER_OBJECT
using System;
using CALNETEC.Common;

namespace CALNETEC.Windows.Forms.Settings
{
  [Serializable()] 		
  public class PELMETRASettingsHolderObject
  {
    public const string NAME_STANDARD_SETTINGS = "Settings";

    private PELMETRASettingsHolder _settingsHolder;
    private bool _holderInHolder;

    private string _displayNameHRI = "";
    public string DisplayNameHRI
    {
      get
      {
        if (_displayNameHRI == "")
          return _settingsHolder.ObjectKeyName;
        else
          return _displayNameHRI;
      }
    }
    private string _imageKeyName = "";
    public string ImageKeyName
    {
      get { return _imageKeyName; }
      set { _imageKeyName = value; }
    }

    public bool IsSettingsRestoredOnce { get { return PELMETRASettings.IsSettingsRestoredOnce; } }

    public PELMETRAInfoScopeType ScopeTyp { get { return PELMETRASettings.ScopeTyp; } }
    public string ObjectKeyName { get { return PELMETRASettings.ObjectKeyName; } }

    #region SCOPE_AND_NAME
    public string GetInfoNodeScopeAndPath()
    { return PELMETRASettings.GetInfoNodeScopeAndPath(); }
    #endregion SCOPE_AND_NAME

    #region LOCK_READ_WRITE
    public bool LockLockReadWriteSettingsHolder { get { return OnLockReadWriteSettingsHolder; } }
    protected virtual bool OnLockReadWriteSettingsHolder { get { return E2KGUIManager.Configuration.SettingsManager.LockReadWriteHolder; } }
    #endregion 

    #region SETTINGS_OBJECT
    public T GetSettingsAs<T>()
    {
      if (_settingsHolder != null)
      {
        return (T)_settingsHolder.HTSettings[PELMETRASettingsHolderObject.NAME_STANDARD_SETTINGS];
      }
      return default(T);
    }
    public T GetNamedSettingsAs<T>(string ySettingsName)
    {
      if (_settingsHolder != null)
      {
        return (T)_settingsHolder.HTSettings[ySettingsName];
      }
      return default(T);
    }
    public void SetSettings(IXmlNodeSaveable ySettingsObject)
    {
      if (_settingsHolder != null)
      {
        _settingsHolder.HTSettings[PELMETRASettingsHolderObject.NAME_STANDARD_SETTINGS] = ySettingsObject;
      }
    }
    public void RegisterObject(string yName, IXmlNodeSaveable ySettingsObject)
    {
      _settingsHolder.RegisterObject(yName, ySettingsObject);
    }
    public PELMETRASettingsHolder PELMETRASettings { get { return _settingsHolder; } }
    #endregion SETTINGS_OBJECT

    #region CONSTRUCTORS
    public PELMETRASettingsHolderObject(PELMETRASettingsHolder yHolder)
      : this(yHolder, yHolder.ScopeTyp, yHolder.ObjectKeyName, yHolder.DisplayNameHRI, yHolder.ImageKeyName)
    { }
    public PELMETRASettingsHolderObject(PELMETRASettingsHolder yHolder, PELMETRAInfoScopeType yScopeTyp, string yObjectKeyPath, string yDisplayNameHRI = "", string yImageKeyName = "")
    {
      _displayNameHRI = yDisplayNameHRI;
      _imageKeyName = yImageKeyName;

      _settingsHolder = new PELMETRASettingsHolder();
      _settingsHolder.SetInfoNodeScopeAndPath(yScopeTyp, yObjectKeyPath);

      _settingsHolder.RegisterObject(PELMETRASettingsHolderObject.NAME_STANDARD_SETTINGS, yHolder);

      _holderInHolder = true;
    }
    public PELMETRASettingsHolderObject(string yDisplayNameHRI, PELMETRAInfoScopeType yScopeTyp, string yObjectKeyPath, IXmlNodeSaveable ySettingsObject = null)
    {
      _displayNameHRI = yDisplayNameHRI;

      _settingsHolder = new PELMETRASettingsHolder();
      _settingsHolder.SetInfoNodeScopeAndPath(yScopeTyp, yObjectKeyPath);

#if EXPLICIT_REGISTER_OBJECT
      if(ySettingsObject != null)
        _settingsHolder.RegisterObject(PELMETRASettingsHolderObject.NAME_STANDARD_SETTINGS, ySettingsObject);
#endif
    }
    #endregion CONSTRUCTOR

    public bool IsSettingsPersisted 
    {
      get 
      {
        return (PELMETRASettings != null) && (PELMETRASettings.IsPersisted);
      }
    }
    public void ReadFromSettingsStore()
    {
      if (_settingsHolder != null && _settingsHolder.ObjectKeyName != "")
      {
        if (OnLockReadWriteSettingsHolder)
        {
          lock (_settingsHolder)
          {
            E2KGUIManager.DebugLog.AddIfActive("PELMETRASettings", "E2SettingsHolderObject.ReadFromSettingsStore[Lock]({0})", DisplayNameHRI);
            E2KGUIManager.SettingsStore.Manager.PELMETRAReadSettingsHolder(_settingsHolder);
          }
        }
        else
        {
          E2KGUIManager.DebugLog.AddIfActive("PELMETRASettings", "E2SettingsHolderObject.ReadFromSettingsStore[NOLOCK]({0})", DisplayNameHRI);
          E2KGUIManager.SettingsStore.Manager.PELMETRAReadSettingsHolder(_settingsHolder);
        }

        if (_holderInHolder)
        {
          var yHolder = _settingsHolder.HTSettings[PELMETRASettingsHolderObject.NAME_STANDARD_SETTINGS] as PELMETRASettingsHolder;
          if (yHolder != null)
            yHolder.ImportMetaInfoFrom(_settingsHolder);
        }
      }
    }
    public void WriteToSettingsStore()
    {
      if (_settingsHolder != null && _settingsHolder.ObjectKeyName != "")
      {
        if (OnLockReadWriteSettingsHolder)
        {
          lock (_settingsHolder)
          {
            E2KGUIManager.DebugLog.AddIfActive("PELMETRASettings", "E2SettingsHolderObject.WriteToSettingsStore[Lock]({0})", DisplayNameHRI);
            E2KGUIManager.SettingsStore.Manager.PELMETRAWriteSettingsHolder(_settingsHolder);
          }
        }
        else
        {
          E2KGUIManager.DebugLog.AddIfActive("PELMETRASettings", "E2SettingsHolderObject.WriteToSettingsStore[NOLOCK]({0})", DisplayNameHRI);
          E2KGUIManager.SettingsStore.Manager.PELMETRAWriteSettingsHolder(_settingsHolder);
        }
      }
    }
  }
}
