/*
 * Exposes one module's settings (start class assembly, start class name and instance name) as
 * typed string properties over its parent configuration, with each key stored under this module's
 * name. A nested mapping configuration named "DBMapping" is created while the base constructor
 * runs, so its keys end up one level deeper. Reads default to an empty string.
 */
using System;

namespace CALNETEC.Environment.Data.Configuration.Dynamic
{
	[Serializable]
	public class CoreModuleConfiguration : DynamicConfigurationBase
	{
		private DBUniqueNameMappingConfiguration _dbMapping;

		public CoreModuleConfiguration(DynamicConfigurationBase yCoreConfig, string yModuleName) 
			: base(yCoreConfig, yModuleName) {}

		public override void InitDefaultSettings()
		{
		}
	
		//StartClass AssemblyName
		public string StartClassAssemblyName
		{
			get
			{
				// A missing key yields "", but a stored non-string value makes this cast throw
				// InvalidCastException.
				return (string) this["StartClass/AssemblyName", ""];
			}
			set
			{
				this["StartClass/AssemblyName"] = value;
			}
		}
	
		//StartClass ClassName
		public string StartClassName
		{
			get
			{
				return (string) this["StartClass/ClassName", ""];
			}
			set
			{
				this["StartClass/ClassName"] = value;
			}
		}

		//InstanzName des Moduls
		public string InstanzName
		{
			get
			{
				return (string) this["InstanzName", ""];
			}
			set
			{
				this["InstanzName"] = value;
			}
		}
	

		public override void InitializeChildMembers()
		{
			// Runs from the base constructor before this class's constructor body, and the child's
			// keys resolve under this module, e.g. "Modul1/DBMapping/x".
			_dbMapping = new DBUniqueNameMappingConfiguration(this, "DBMapping");
		}

		/// <summary>
		/// Clears only these three keys; entries written through DbMapping stay in the parent.
		/// </summary>
		public override void RemoveSettings()
		{
			this.RemoveSetting("StartClass/AssemblyName");
			this.RemoveSetting("StartClass/ClassName");
			this.RemoveSetting("InstanzName");
		}

		public DBUniqueNameMappingConfiguration DbMapping
		{
			get
			{
				return _dbMapping;
			}
		}
	}
}
