/*
 * Keeps a growable list of key/value application settings in the dynamic configuration tree. Each
 * entry is a child node named by its zero-based index, and the collection stores the entry count
 * in its own AdditionalAppSettingCount setting. Entry wrappers are created on demand rather than
 * held, so every read and write goes straight to the stored settings. Lookups by key scan in index
 * order and stop at the first match. Adding appends at index Count, and removal shifts later
 * entries down one slot so indices stay contiguous from 0 to Count-1.
 */
using System;
using System.Collections.Generic;
using CALNETEC.Common;
using System.Collections;

namespace CALNETEC.Environment.Data.Configuration.Dynamic
{
    #region AdditionalAppSettingDynamicConfiguration
    [Serializable]
    public class AdditionalAppSettingDynamicConfiguration : DynamicConfigurationBase
    {
        #region Constructors
        /// <summary>
        /// The index is passed as text for the node name, so entry 3 of a collection is stored
        /// under the child named "3".
        /// </summary>
        internal AdditionalAppSettingDynamicConfiguration(DynamicConfigurationBase yParentKonfiguration, int yIndex)
            : base(yParentKonfiguration, yIndex.ToString())
        {
        }
        #endregion

        #region Configuration Properties
        public string KeyName
        {
            get { return (string)this["KeyName", ""]; }
            set { this["KeyName"] = value; }
        }

        public string AppSettingValue
        {
            get { return (string)this["AppSettingValue", ""]; }
            set { this["AppSettingValue"] = value; }
        }
        #endregion


        #region virtual functions overwrite
        public override void InitDefaultSettings()
        {
        }

        public void CopyToConfig(AdditionalAppSettingDynamicConfiguration yOther)
        {
            yOther.KeyName = KeyName;
            yOther.AppSettingValue = AppSettingValue;
        }

        /// <summary>
        /// Deletes only this entry's two settings and leaves the parent's count untouched, so the
        /// caller must adjust it, as RemoveAt and InitDefaultSettings do.
        /// </summary>
        public override void RemoveSettings()
        {
            RemoveSetting("KeyName");
            RemoveSetting("AppSettingValue");
        }

        public override void InitializeChildMembers()
        {
        }
        #endregion
    }
    #endregion

    #region AdditionalAppSettingDynamicConfigurationCollection
    [Serializable]
    public class AdditionalAppSettingDynamicConfigurationCollection : DynamicConfigurationBase, IEnumerable
    {
        #region Konstruktor
        public AdditionalAppSettingDynamicConfigurationCollection(DynamicConfigurationBase yParentKonfiguration, string yCollectionName)
            : base(yParentKonfiguration, yCollectionName)
        {
        }
        #endregion

        #region properties
        /// <summary>
        /// Builds a new wrapper on every access and returns null outside 0..Count-1, so two reads
        /// of this[0] give different objects over the same stored settings.
        /// </summary>
        public AdditionalAppSettingDynamicConfiguration this[int yIndex]
        {
            get
            {
                AdditionalAppSettingDynamicConfiguration Result = null;
                if ((yIndex >= 0) && (yIndex < this.Count))
                {
                    Result = new AdditionalAppSettingDynamicConfiguration(this, yIndex);
                }
                return Result;
            }
        }

        public int Count
        {
            get { return (int)this["AdditionalAppSettingCount", 0]; }
        }
        private void SetCount(int yCount)
        {
            this["AdditionalAppSettingCount"] = yCount;
        }
        #endregion

        #region Configuration Methoden
        public void Clear()
        {
            RemoveSettings();
        }

        /// <summary>
        /// Appends at the current end: with Count 2 the entry at index 2 gets an empty key and
        /// value, then Count becomes 3.
        /// </summary>
        public AdditionalAppSettingDynamicConfiguration AddNew()
        {
            int Index = this.Count;
            AdditionalAppSettingDynamicConfiguration Result = new AdditionalAppSettingDynamicConfiguration(this, Index);
            Result.KeyName = "";
            Result.AppSettingValue = "";
            SetCount(Index + 1);
            return Result;
        }
        #endregion

        #region virtual functions overwrite
        /// <summary>
        /// Wipes each entry through the enumerator, then stores a count of 0 rather than deleting
        /// the count setting as RemoveSettings does.
        /// </summary>
        public override void InitDefaultSettings()
        {
            foreach (AdditionalAppSettingDynamicConfiguration subCfg in this)
            {
                subCfg.RemoveSettings();
            }
            SetCount(0);
        }
        /// <summary>
        /// Closes the gap at yIndex: with Count 4 and yIndex 1, entry 2 is copied to 1 and entry 3
        /// to 2, then entry 3's settings are deleted and Count drops to 3.
        /// </summary>
        public void RemoveAt(int yIndex)
        {
            for (int i = yIndex + 1; i < this.Count; i++)
            {
                this[i].CopyToConfig(this[i - 1]);
            }
            this[this.Count - 1].RemoveSettings();
            SetCount(this.Count - 1);
        }
        /// <summary>
        /// Entries are deleted while Count still covers them, because this[i] returns null once
        /// Count no longer includes i; the count setting goes last.
        /// </summary>
        public override void RemoveSettings()
        {
            for (int i = 0; i < this.Count; i++)
            {
                this[i].RemoveSettings();
            }
            RemoveSetting("AdditionalAppSettingCount");
        }

        public override void InitializeChildMembers()
        {
        }
        #endregion

        public string[] GetAppSettingKeys()
        {
            List<string> Result = new List<string>();
            foreach (AdditionalAppSettingDynamicConfiguration subCfg in this)
            {
                Result.Add(subCfg.KeyName);
            }
            return Result.ToArray();
        }

        /// <summary>
        /// Uses a case-sensitive comparison. With duplicate keys the lowest index wins, and null
        /// means no entry has this key.
        /// </summary>
        public string GetAppSetting(string yKey)
        {
            foreach (AdditionalAppSettingDynamicConfiguration subCfg in this)
            {
                if (subCfg.KeyName == yKey)
                {
                    return subCfg.AppSettingValue;
                }
            }
            return null;
        }
        /// <summary>
        /// Updates the first entry with this key, or appends one when none matches; the early
        /// return prevents an append after an update.
        /// </summary>
        public void SetAppSetting(string yKey, string yValue)
        {
            foreach (AdditionalAppSettingDynamicConfiguration subCfg in this)
            {
                if (subCfg.KeyName == yKey)
                {
                    subCfg.AppSettingValue = yValue;
                    return;
                }
            }
            AdditionalAppSettingDynamicConfiguration newCfg = AddNew();
            newCfg.KeyName = yKey;
            newCfg.AppSettingValue = yValue;
        }

        /// <summary>
        /// Only the first matching entry is removed, and an unknown key changes nothing; the loop
        /// breaks before RemoveAt, so nothing is modified during enumeration.
        /// </summary>
        public void RemoveAppSetting(string yKey)
        {
            int Index = -1;
            int i = 0;
            foreach (AdditionalAppSettingDynamicConfiguration subCfg in this)
            {
                if (subCfg.KeyName == yKey)
                {
                    Index = i;
                    break;
                }
                i++;
            }
            if (Index >= 0)
            {
                this.RemoveAt(Index);
            }
        }

        /// <summary>
        /// Each key is looked up again with GetAppSetting, so duplicate keys all map to the first
        /// one's value, and the nested scans make this quadratic in Count.
        /// </summary>
        public HashtableEx<string, string> GetAppSettingsKeyValues()
        {
            HashtableEx<string, string> Result = new HashtableEx<string, string>();
            foreach (string KeyName in GetAppSettingKeys())
            {
                string KeyValue = GetAppSetting(KeyName);
                if (KeyValue != null)
                {
                    Result[KeyName] = KeyValue;
                }
            }
            return Result;
        }

        #region IEnumerable members
        public IEnumerator GetEnumerator()
        {
            return new AdditionalAppSettingDynamicConfigurationCollectionEnumerator(this);
        }

        /// <summary>
        /// Reads Count on every MoveNext, so it follows the collection's live size rather than a
        /// snapshot, and Current yields null outside the range.
        /// </summary>
        public class AdditionalAppSettingDynamicConfigurationCollectionEnumerator : IEnumerator
        {
            #region private Member
            private AdditionalAppSettingDynamicConfigurationCollection _collection;
            private int _index = -1;
            #endregion

            #region Constructors
            internal AdditionalAppSettingDynamicConfigurationCollectionEnumerator(AdditionalAppSettingDynamicConfigurationCollection ycollection)
            {
                _collection = ycollection;
            }
            #endregion

            #region IEnumerator members
            public void Reset()
            {
                _index = -1;
            }
            public object Current
            {
                get
                {
                    if ((_index >= 0) && (_index < _collection.Count))
                    {
                        return _collection[_index];
                    }
                    else
                        return null;
                }
            }
            public bool MoveNext()
            {
                _index++;
                if (_index >= _collection.Count)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            #endregion
        }
        #endregion
    }
    #endregion
}
