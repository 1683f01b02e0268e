/*
 * Provides a self-storing configuration node with a name and two service-information strings, plus
 * a list type for named attributes. ClientAttribute is a plain three-string value with its own
 * serialization. ClientAttributesConfig flattens a list of these into settings named
 * ClientAttribute0/Name, ClientAttribute0/DisplayName and so on, plus a Count setting, and
 * rebuilds a fresh ClientAttribute on every read. Writes land only at existing indices or at
 * Count, which appends. Clearing works from the end so the count shrinks in step.
 */
using System;
using System.Runtime.Serialization;
using System.Collections;
using CALNETEC.Common;
using System.ServiceProcess;

namespace CALNETEC.Environment.Data.Configuration.Dynamic
{
    #region ClientAttribute
    [Serializable]
    public sealed class ClientAttribute : ISerializable
    {
        private string _name = string.Empty;
        private string _displayName = string.Empty;
        private string _description = string.Empty;

        public ClientAttribute()
        {
        }

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }
        public string DisplayName
        {
            get
            {
                return _displayName;
            }
            set
            {
                _displayName = value;
            }
        }
        public string Description
        {
            get
            {
                return _description;
            }
            set
            {
                _description = value;
            }
        }

        #region ISerializable Members
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("Name", _name);
            info.AddValue("DisplayName", _displayName);
            info.AddValue("Description", _description);
        }
        /// <summary>
        /// Walks whatever entries are present and ignores unknown names, so a missing entry leaves
        /// its field at string.Empty.
        /// </summary>
        private ClientAttribute(SerializationInfo info, StreamingContext context)
        {
            SerializationInfoEnumerator Enumerator = info.GetEnumerator();
            while (Enumerator.MoveNext())
            {
                SerializationEntry Entry = Enumerator.Current;
                if (Entry.Name == "Name")
                {
                    _name = (string)Entry.Value;
                }
                else if (Entry.Name == "DisplayName")
                {
                    _displayName = (string)Entry.Value;
                }
                else if (Entry.Name == "Description")
                {
                    _description = (string)Entry.Value;
                }
            }
        }
        #endregion
    }
    #endregion

    #region ClientAttributesConfig
    /// <summary>
    /// The instance is its own enumerator with one shared cursor in _enumIndex, so only one
    /// enumeration per instance can run at a time; starting another foreach resets the cursor for
    /// any loop already running.
    /// </summary>
    [Serializable]
    public class ClientAttributesConfig : DynamicConfigurationBase, IEnumerable, IEnumerator
    {
        private int _enumIndex = -1;
        public ClientAttributesConfig(DynamicConfigurationBase yParent, string yName) : base(yParent, yName)
        {
        }

        public int Count
        {
            get
            {
                return InternalCount;
            }
        }

        #region virtual functions overwrite
        public override void InitializeChildMembers()
        {
        }

        /// <summary>
        /// Clears from the last index down. Each clear of the last slot lowers Count by one, so the
        /// loop ends, and the final step to 0 deletes the Count setting.
        /// </summary>
        public override void RemoveSettings()
        {
            while (this.Count > 0)
            {
                ClearObjectAt(this.Count - 1);
            }
        }
        #endregion 

        /// <summary>
        /// Index Count is the one position past the end that SetObjectAt accepts.
        /// </summary>
        public void Add(ClientAttribute yClientAttribute)
        {
            SetObjectAt(this.Count, yClientAttribute);
        }
        /// <summary>
        /// Reading returns a freshly built copy, so changes to it are stored only when it is
        /// assigned back through this setter.
        /// </summary>
        public ClientAttribute this[int yIndex]
        {
            get { return GetObjectAt(yIndex); }
            set { SetObjectAt(yIndex, value); }
        }
        public ClientAttribute this[string yName]
        {
            get
            {
                ClientAttribute Result = null;
                foreach (ClientAttribute Att in this)
                {
                    // Compares case-insensitively via ToUpper and returns the first match in index
                    // order, or null.
                    if (Att.Name.ToUpper() == yName.ToUpper())
                    {
                        Result = Att;
                        break;
                    }
                }
                return Result;
            }
        }

        /// <summary>
        /// Collects names in first-seen order, skipping repeats as judged by StringHelpers.IndexOf,
        /// and returns an empty array rather than null when nothing is stored.
        /// </summary>
        public string[] GetAllNames()
        {
            ArrayList Names = new ArrayList();
            foreach (ClientAttribute Att in this)
            {
                if (StringHelpers.IndexOf(Att.Name, Names) < 0)
                {
                    Names.Add(Att.Name);
                }
            }
            string[] Result = new string[0];
            if (Names.Count > 0)
            {
                Result = new string[Names.Count];
                Names.CopyTo(Result);
            }
            return Result;
        }

        #region IEnumerable members
        IEnumerator IEnumerable.GetEnumerator()
        {
            _enumIndex = -1;
            return this;
        }
        #endregion

        #region IEnumerator members
        void IEnumerator.Reset()
        {
            _enumIndex = -1;
        }
        object IEnumerator.Current
        {
            get
            {
                // Reading Current before the first MoveNext is treated as position 0.
                if (_enumIndex < 0)
                {
                    _enumIndex = 0;
                }
                return GetObjectAt(_enumIndex);
            }
        }
        bool IEnumerator.MoveNext()
        {
            _enumIndex++;
            // The negative test stops the loop if the increment wraps past int.MaxValue.
            if ((_enumIndex >= this.Count) || (_enumIndex < 0))
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        #endregion

        #region private functions
        private int InternalCount
        {
            get { return GetConfigValue("Count", 0); }
            set
            {
                // A count of zero or less deletes the setting instead of storing it, and the
                // getter then reads 0.
                if (value <= 0)
                {
                    RemoveSetting("Count");
                }
                else
                {
                    SetConfigValue("Count", value);
                }
            }
        }
        private ClientAttribute GetObjectAt(int yIndex)
        {
            ClientAttribute Result = null;
            if ((yIndex < this.Count) && (yIndex >= 0))
            {
                Result = new ClientAttribute();
                string ClientAttributeRoot = "ClientAttribute" + yIndex.ToString();
                Result.Name = GetConfigValue(ClientAttributeRoot + "/Name", "");
                Result.DisplayName = GetConfigValue(ClientAttributeRoot + "/DisplayName", "");
                Result.Description = GetConfigValue(ClientAttributeRoot + "/Description", "");
            }
            return Result;
        }
        private void SetObjectAt(int yIndex, ClientAttribute yValue)
        {
            // Accepts existing indices and exactly Count and ignores anything else. With Count 2,
            // writing index 2 stores ClientAttribute2/Name and its siblings and raises Count to 3,
            // while index 5 writes nothing.
            if (((yIndex < this.Count) && (yIndex >= 0)) || (yIndex == this.Count))
            {
                string ClientAttributeRoot = "ClientAttribute" + yIndex.ToString();
                SetConfigValue(ClientAttributeRoot + "/Name", yValue.Name);
                SetConfigValue(ClientAttributeRoot + "/DisplayName", yValue.DisplayName);
                SetConfigValue(ClientAttributeRoot + "/Description", yValue.Description);
                if (yIndex >= this.Count)
                {
                    this.InternalCount = yIndex + 1;
                }
            }
        }
        private void ClearObjectAt(int yIndex)
        {
            if ((yIndex < this.Count) && (yIndex >= 0))
            {
                string ClientAttributeRoot = "ClientAttribute" + yIndex.ToString();
                RemoveSetting(ClientAttributeRoot + "/Name");
                RemoveSetting(ClientAttributeRoot + "/DisplayName");
                RemoveSetting(ClientAttributeRoot + "/Description");
                // Count drops only when the last slot is cleared; clearing a middle index removes
                // its values but keeps Count.
                if (yIndex == this.Count - 1)
                {
                    this.InternalCount = yIndex;
                }
            }
        }
        #endregion
    }
    #endregion

    #region ClientDynamicConfiguration
    /// <summary>
    /// Two stored keys, ApplicationInfo and Instanz, differ from their property names, and
    /// RemoveSettings has to use the stored keys.
    /// </summary>
    public class ClientDynamicConfiguration : SelfStoringDynamicConfigurationBase
    {
        #region Properties
        public string Name
        {
            get { return (string)this["Name", ""]; }
            set { this["Name"] = value; }
        }
        public string ServiceInfoApplicationInfo
        {
            get { return (string)this["ApplicationInfo", "CoreAdmin"]; }
            set { this["ApplicationInfo"] = value; }
        }

        public string ServiceInfoInstanz
        {
            get { return (string)this["Instanz", "ServiceInfoService"]; }
            set { this["Instanz"] = value; }
        }
        #endregion

        #region Konstruktor
        public ClientDynamicConfiguration()
        {
        }
        #endregion

        #region virtual functions overwrite
        /// <summary>
        /// Writes the same values the getters are given as fallbacks, so reads stay the same while
        /// the values become stored.
        /// </summary>
        public override void InitDefaultSettings()
        {
            Name = string.Empty;
            ServiceInfoApplicationInfo = "CoreAdmin";
            ServiceInfoInstanz = "ServiceInfoService";
        }

        public override void RemoveSettings()
        {
            RemoveSetting("Name");
            RemoveSetting("Instanz");
            RemoveSetting("ApplicationInfo");
        }

        public override void InitializeChildMembers()
        {
        }
        /// <summary>
        /// Overrides the base factory so that new instances are of this concrete type.
        /// </summary>
        protected override SelfStoringDynamicConfigurationBase NewSelfStoringDynamicConfigurationBase()
        {
            return new ClientDynamicConfiguration();
        }
        #endregion
    }
    #endregion
}
