using System;
using CALNETEC.Environment.Data.Configuration.Dynamic;

namespace CALNETEC.Environment.Data.Configuration.Dynamic
{
	/// <summary>
	/// Summary description for GarbageCollectorDynamicConfiguration.
	/// </summary>
	/// <threadsafety static="true" instance="true" />
	public class GarbageCollectorDynamicConfiguration : DynamicConfigurationBase
	{
		/// <summary>
		/// ctor
		/// </summary>
		public GarbageCollectorDynamicConfiguration(SelfStoringDynamicConfigurationBase yCoreAdminConfiguration) : base(yCoreAdminConfiguration, "GarbageCollector")
		{
		}

		/// <summary>
		/// Intervallzeit
		/// </summary>
		public int IntervalSeconds
		{
			// The default given here must match InitDefaultSettings, or a missing value reads
			// differently from a freshly initialised one.
			get				{ return (int)this["IntervalSeconds", 120]; }
			set				{ this["IntervalSeconds"] = (int)value; }
		}

		/// <summary>
		/// Maximales Alter einer Session in Minuten
		/// </summary>
		public int SessionMaxAgeMinutes
		{
			// Sessions older than this many minutes are due for cleanup; default 10.
			get				{ return (int)this["SessionMaxAgeMinutes", 10]; }
			set				{ this["SessionMaxAgeMinutes"] = (int)value; }
		}

		/// <summary>
		/// Gibt an, ob ein Respawn aus dem Log verwendet wird
		/// </summary>
		public bool UseRespawnFromLog
		{
			get				{ return (bool)this["UseRespawnFromLog", true]; }
			set				{ this["UseRespawnFromLog"] = value; }
		}

		/// <summary>
		/// Erzeugt die Default-Werte für den 'GarbageCollectorDynamicConfiguration'.
		/// </summary>
		public override void InitDefaultSettings()
		{
			// Writes through the setters, so these values are marked as changed and saved like any
			// other edit.
			IntervalSeconds = 120;
			SessionMaxAgeMinutes = 10;
			UseRespawnFromLog = true;
		}

		/// <summary>
		/// Löscht alle Settings
		/// </summary>
		public override void RemoveSettings()
		{
			// The names must match the keys used by the properties, or the stored nodes are left
			// behind.
			RemoveSetting("IntervalSeconds");
			RemoveSetting("SessionMaxAgeMinutes");
			RemoveSetting("UseRespawnFromLog");
		}

		/// <summary>
		/// Überschriebene Methode der Basisklasse.
		/// Hier erfolgt die Initialisierung der Kindelemente.
		/// </summary>
		public	override void		InitializeChildMembers()
		{
		}

	}
}
