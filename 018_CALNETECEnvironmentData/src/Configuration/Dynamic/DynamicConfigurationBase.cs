/*
 * Gives nested configuration sections a view of one shared key-value store, where each section
 * prefixes keys with its own name and forwards reads, writes and removals to its parent. Chained
 * sections build slash-separated paths until a root subclass overrides the indexers and holds the
 * data. The constructor calls InitializeChildMembers and then InitDefaultSettings, so subclasses
 * create child sections and defaults before their own constructor bodies run. Typed GetConfigValue
 * and SetConfigValue overloads wrap the object indexers.
 */
using System;
using CALNETEC.Infos.Store.Remoting;

namespace CALNETEC.Environment.Data.Configuration.Dynamic
{
	[Serializable]
	public abstract class DynamicConfigurationBase 
	{
		protected string _configName;

		public abstract void RemoveSettings();
		public abstract void InitializeChildMembers();

		
		public virtual string ConfigName
		{
			get { return _configName; }
		}

		private DynamicConfigurationBase _parentKonfig;

		public DynamicConfigurationBase(DynamicConfigurationBase yParentConfig, string yName)
		{
			_parentKonfig = yParentConfig;
			if (yName == null)
			{
				// With a null name, a subclass can supply its name through an overridden
				// ConfigName; the base getter just returns the still unset field.
				_configName = ConfigName;
			}
			else
			{
				_configName = yName;
			}

			// Virtual calls made here run before any derived constructor body, so overrides can
			// rely only on derived field initializers.
			InitializeChildMembers();
			InitDefaultSettings();
		}

		public DynamicConfigurationBase(DynamicConfigurationBase yParentConfig):this(yParentConfig, null)
		{
		}


		/// <summary>
		/// Builds the key as seen by the parent: name "Modul1" and key "InstanzName" give
		/// "Modul1/InstanzName", while an empty name passes the key unchanged.
		/// </summary>
		private string GetNameInParent(string yName)
		{
			string fullName = _configName;
			if (fullName != String.Empty)
			{
				fullName+="/";
			}
			fullName += yName;
			return fullName;
		}

		public virtual object this[string yName, object yDefault] 
		{
			get
			{
				// Each level adds its prefix, so a "DBMapping" child under "Modul1" reaches the
				// root as "Modul1/DBMapping/x".
				object wert = _parentKonfig[GetNameInParent(yName), yDefault];
				// A null from the parent chain falls back to this caller's default.
				if (wert == null)
				{
					wert = yDefault;
				}
				return wert;
			}
		}

		public virtual object this[string yName]
		{
			set
			{
				object wert = value;
				_parentKonfig[GetNameInParent(yName)] = wert;
			}
		}

		//		muss virtual bleiben, da von CALNETEC.Environment.Data.Configuration.Dynamic.SelfStoringDynamicConfigurationBase
		//      überschrieben wird.

		internal string GetConfigValue(string yName, string yDefault)
		{
			// A null result or a stored value of another type gives an empty string rather than
			// yDefault; the cast is caught.
			object val = this[yName, yDefault];
			try
			{
				if (val != null)
				{
					return (string)val;
				}
				else
				{
					return string.Empty;
				}
			}
			catch
			{
				return String.Empty;
			}
			
		}

		internal int GetConfigValue(string yName, int yDefault)
		{
			// A value stored as another type, e.g. the string "5", fails the unboxing cast and
			// returns 0, not yDefault.
			object val = this[yName, yDefault];
			try
			{
				if (val != null)
				{
					return (int)val;
				}
				else
				{
					return 0;
				}
			}
			catch
			{
				return 0;
			}
            
		}

		internal double GetConfigValue(string yName, double yDefault)
		{
			object val = this[yName, yDefault];
			try
			{
				if (val != null)
				{
					return (double)val;
				}
				else
				{
					return 0.0;
				}
			}
			catch
			{
				return 0;
			}
            
		}

		internal bool GetConfigValue(string yName, bool yDefault)
		{
			object val = this[yName, yDefault];
			try
			{
				if (val != null)
				{
					return (bool)val;
				}
				else
				{
					return false;
				}
			}
			catch
			{
				return false;
			}
		}

		internal decimal GetConfigValue(string yName, decimal yDefault)
		{
			object val = this[yName, yDefault];
			try
			{
				if (val != null)
				{
					return (decimal)val;
				}
				else
				{
					return 0;
				}
			}
			catch
			{
				return 0;
			}
            
		}

		internal InfoSettingsCollection GetConfigValue(string yName, InfoSettingsCollection yDefault)
		{
			object val = this[yName, yDefault];
			try
			{
				if (val != null)
				{
					return (InfoSettingsCollection)val;
				}
				else
				{
					// Null or a value of the wrong type yields a new empty collection instead of
					// null.
					return new InfoSettingsCollection();
				}
			}
			catch
			{
				return new InfoSettingsCollection();
			}
            
		}




		internal void SetConfigValue(string yName, string yValue)
		{
			this[yName]=yValue;
		}

		internal void SetConfigValue(string yName, int yValue)
		{
			this[yName]=yValue;
		}

		internal void SetConfigValue(string yName, double yValue)
		{
			this[yName]=yValue;
		}

		internal void SetConfigValue(string yName, bool yValue)
		{
			this[yName]=yValue;
		}

		internal void SetConfigValue(string yName, decimal yValue)
		{
			this[yName]=yValue;
		}

		internal void SetConfigValue(string yName, InfoSettingsCollection yValue)
		{
			this[yName]=yValue;
		}





		public virtual void RemoveSetting(string yName)
		{
			// Removal walks up the same prefixed path as reads and writes.
			_parentKonfig.RemoveSetting(this.GetNameInParent(yName));
		}


		public virtual void InitDefaultSettings() 
		{
		}

		public DynamicConfigurationBase ParentKonfig {get{return _parentKonfig;}}
		
		/// <summary>
		/// Re-points this section to another parent and name, so later keys resolve to the new path
		/// without a new instance.
		/// </summary>
		public void SetStoring(DynamicConfigurationBase yParentConfig, string yConfigName)
		{
			_parentKonfig = yParentConfig;
			_configName = yConfigName;
		}
	}
}
