/*
 * Acts as the root of a configuration chain: it passes no parent and an empty name to the base,
 * and overrides the indexers and removal so keys are read from and written to its own data holder
 * instead of being forwarded. Changes reported by the holder are relayed to an optional external
 * callback, and exceptions thrown by that callback are swallowed. Cloning asks the subclass for a
 * new instance, then imports the name and holder data into it.
 */
using System;

namespace CALNETEC.Environment.Data.Configuration.Dynamic
{
	[Serializable]
	public abstract class SelfStoringDynamicConfigurationBase : DynamicConfigurationBase, ISelfStoringFlatInfoHolder, ICloneable
	{
		/// <summary>
		/// Initialized before the base constructor runs, so child sections created in
		/// InitializeChildMembers can already read and write.
		/// </summary>
		private DynamicConfigurationDataHolder _dataHolder = new DynamicConfigurationDataHolder();
		
		[NonSerialized]
		private	DynamicInfoWasChangedDelegate _callBackConfigChanged = null;

		public SelfStoringDynamicConfigurationBase():base(null, "")
		{
			_dataHolder.SetCallBackForConfigDataWasChanged(new DynamicInfoWasChangedDelegate(_dataHolder_InfoWasChanged));
		}

		public override object this[string yName, object yDefault] 
		{
			get
			{
				return _dataHolder[yName, yDefault];
			}
		}

		public override object this[string yName]
		{
			set
			{
				_dataHolder[yName] = value;
			}
		}

		public override void RemoveSetting(string yName)
		{
			_dataHolder.RemoveSetting(yName);
		}

		public void BeginChange()
		{
			_dataHolder.BeginChange();
		}
		public void EndChange()
		{
			_dataHolder.EndChange();
		}
		public void CommitChange()
		{
			_dataHolder.CommitChange();
		}



		public void SetCallBackForConfigWasChanged(DynamicInfoWasChangedDelegate yCallBack)
		{
			_callBackConfigChanged = yCallBack;
		}

		#region ISelfStoringFlatInfoHolder Members

		void CALNETEC.Environment.Data.Configuration.Dynamic.ISelfStoringFlatInfoHolder.SetInfo(string yKeyName, object yWert)
		{
			lock(_dataHolder)
			{
				// The lock and the BeginChange/EndChange bracket cover this single write.
				_dataHolder.BeginChange();
				_dataHolder[yKeyName] = yWert;
				_dataHolder.EndChange();
			}
		}

		object CALNETEC.Environment.Data.Configuration.Dynamic.ISelfStoringFlatInfoHolder.GetInfo(string yKeyName)
		{
			// A null default lets callers tell a missing key apart from a stored value.
			return _dataHolder[yKeyName, null];
		}

		DynamicConfigurationDataHolder CALNETEC.Environment.Data.Configuration.Dynamic.ISelfStoringFlatInfoHolder.DataHolder
		{
			get { return _dataHolder; }
		}

		#endregion

		private void _dataHolder_InfoWasChanged(string yInfoName, object newInfo)
		{
			try
			{
				if (_callBackConfigChanged != null)
				{
					// A failing subscriber is ignored, so a data change is never undone by its
					// notification.
					_callBackConfigChanged(yInfoName, newInfo);
				}
			}
			catch
			{}
		}

		public void SetDataHolder(DynamicConfigurationDataHolder yDataHolder)
		{
			_dataHolder = yDataHolder;
			// A replacement holder is wired to this instance's relay, so its changes reach the
			// current callback.
			_dataHolder.SetCallBackForConfigDataWasChanged(new DynamicInfoWasChangedDelegate(_dataHolder_InfoWasChanged));
		}

		public void ImportFromSelfStoringDynamicConfig(SelfStoringDynamicConfigurationBase yOtherConfig)
		{
			_configName = yOtherConfig._configName;
			_dataHolder.ImportFromDataHolder(yOtherConfig._dataHolder);
		}

		protected abstract SelfStoringDynamicConfigurationBase NewSelfStoringDynamicConfigurationBase();

		#region ICloneable Members

		public virtual object Clone()
		{
			// Subclasses supply an empty instance of their own type, so the clone keeps the
			// concrete class.
			SelfStoringDynamicConfigurationBase clonedObj = this.NewSelfStoringDynamicConfigurationBase();
			clonedObj.ImportFromSelfStoringDynamicConfig(this);
			return clonedObj;
		}

		#endregion
	}
}
