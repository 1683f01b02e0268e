/*
 * Holds configuration values in a hashtable and tracks which keys were set or removed since
 * tracking was last reset. Both tracking tables are keyed by the upper-cased, trimmed name and
 * keep the caller's spelling as the value. Marking a name as changed unmarks it for removal and
 * the reverse, so a name sits in at most one table. Each indexer write notifies a callback unless
 * BeginChange has paused it; CommitChange resumes notifications and sends one with an empty name
 * and a null value.
 */
using System;
using System.Collections;

namespace CALNETEC.Environment.Data.Configuration.Dynamic
{
    [Serializable]
    public class DynamicConfigurationDataHolder
	{
        #region protected Members
        /// <summary>
        /// Values are keyed by exact name, so lookups here are case-sensitive even though the
        /// tracking tables are not.
        /// </summary>
        private Hashtable _ownData = new Hashtable();
        private Hashtable _htNamesWhichHaveToBeRemoved = new Hashtable();
        private Hashtable _htNamesWhichWereChanged = new Hashtable();
        [NonSerialized]
        private DynamicInfoWasChangedDelegate _callbackConfigDataChanged;
        private bool _fireChangedEvent = true;
        #endregion

        public string[] Keys
        {
            get
            {
                string [] ret = new string[0];
                var al = new ArrayList();
                foreach (DictionaryEntry pair in _ownData)
                {
                    // Only string keys are returned, while ImportFromDataHolder copies keys of any
                    // type.
                    if(pair.Key is string)
                    {
                        al.Add(pair.Key);
                    }
                }

                if(al.Count>0)
                {
                    ret = new string[al.Count];
                    al.CopyTo(ret);
                }

                return ret;
            }
        }

	    #region internal Storage Workflow
        private object BaseGet(string yName)
		{
			object ret;

			ret = _ownData[yName];
			return ret;
		}

		private void BaseSet(string yName, object yValue)
		{

			
			_ownData[yName] = yValue;
			AddNameChanged(yName);
			
		}

		private void BaseRemove(string yName)
		{
			_ownData.Remove(yName);
			AddNameToRemove(yName);
		}
		#endregion

		#region External Setter/Getter
		public object this[string yName, object yDefault]
		{
			get
			{
				object ret = BaseGet(yName);
				// A missing key and a key stored with null both yield the default.
				if(ret==null)
				{
					ret = yDefault;
				}
				return ret;
			}
		}

		public object this[string yName]
		{
			set
			{
				BaseSet(yName,value);
				FireInfoChangedEvent(yName,value);
			}
		}

		public void RemoveSetting(string yName)
		{
			BaseRemove(yName);
		}

        public void BeginChange()
        {
            _fireChangedEvent = false;
        }
        public void EndChange()
        {
            _fireChangedEvent = true;
        }
        public void CommitChange()
        {
            EndChange();
            FireInfoChangedEvent("",null);
        }

        public void SetCallBackForConfigDataWasChanged(DynamicInfoWasChangedDelegate yCallback)
        {
            _callbackConfigDataChanged = yCallback;
        }
		#endregion

		#region NameToRemove
		public string [] NamesToRemove
		{
			get
			{
				return (string [])new ArrayList(_htNamesWhichHaveToBeRemoved.Values).ToArray(System.Type.GetType("System.String"));
			}
		}
		public void RemoveNameToRemove(string yName)
		{
			string sName = yName.ToUpper().Trim();
			if(_htNamesWhichHaveToBeRemoved.Contains(sName))
			{
				_htNamesWhichHaveToBeRemoved.Remove(sName);
			}
		}
		public void AddNameToRemove(string yName)
		{
			_htNamesWhichHaveToBeRemoved[yName.ToUpper().Trim()] =yName;
			RemoveNameChanged(yName);
		}
		public void ResetNamesToRemove()
		{
			_htNamesWhichHaveToBeRemoved.Clear();
		}
		#endregion

		#region Changed Names
		public string [] NamesChanged
		{
			get
			{
				return (string [])new ArrayList(_htNamesWhichWereChanged.Values).ToArray(System.Type.GetType("System.String"));
			}
		}
		public void RemoveNameChanged(string yName)
		{
			string sName = yName.ToUpper().Trim();
			if(_htNamesWhichWereChanged.ContainsKey(sName))
			{
				_htNamesWhichWereChanged.Remove(sName);
			}
		}
		public void AddNameChanged(string yName)
		{
			_htNamesWhichWereChanged[yName.ToUpper().Trim()] =yName;
			RemoveNameToRemove(yName);
		}
		public void ResetNamesChanged()
		{
			_htNamesWhichWereChanged.Clear();
		}
		#endregion

		void FireInfoChangedEvent(string yName,object yValue)
		{
            // Writes made while paused send no notification, so only CommitChange's notification
            // follows them. Exceptions from the callback are swallowed, so a failing listener does
            // not interrupt the write.
            if (_fireChangedEvent)
            {
                try
                {
                    if (_callbackConfigDataChanged != null)
                    {
                        _callbackConfigDataChanged(yName, yValue);
                    }
                }
                catch
                {
                }
            }
		}

        public void ImportFromDataHolder(DynamicConfigurationDataHolder yOtherHolder)
        {
            // Replaces all values with the other holder's entries, copying the same value
            // references. It then clears both tracking tables, so imported data counts as neither
            // changed nor removed.
            this._ownData.Clear();
            foreach (DictionaryEntry entry in yOtherHolder._ownData)
            {
                _ownData[entry.Key] = entry.Value;
            }

            ResetNamesToRemove();
            ResetNamesChanged();
        }
	}
}
