using System;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Infos;
using CALNETEC.Environment.Data.Configuration.Dynamic;



namespace CALNETEC.Environment.Data.Configuration.Dynamic
{
	/// <summary>
	/// Diese Klasse dient zum dynamischen verwalten der Konfiguration der KeepAlive-Datenbank-Überwachung
	/// </summary>
	/// <threadsafety static="true" instance="true" />
	public class KeepAliveManagerDynamicConfiguration : DynamicConfigurationBase
	{
		/// <summary>
		/// Der ctor
		/// </summary>
		public KeepAliveManagerDynamicConfiguration(SelfStoringDynamicConfigurationBase yCoreAdminConfig) : base(yCoreAdminConfig, "KeepAliveManager")
		{
		}

		/// <summary>
		/// Zeitintervall in Sekunden
		/// </summary>
		public int TimeIntervalSekunden
		{
			get 
			{ 
				// Default 30 seconds applies while no value is stored.
				return (int)this["TimeIntervalSekunden", 30]; 
			}
			set 
			{
				this["TimeIntervalSekunden"] = (int)value;
			}
		}

		/// <summary>
		/// Erzeugt die Default-Werte für die 'KeepAliveManagerDynamicConfiguration'.
		/// </summary>
		public override void InitDefaultSettings()
		{
			// Keep in step with the getter default of 30.
			TimeIntervalSekunden = 30;
		}

		/// <summary>
		/// Löscht alle Settings
		/// </summary>
		public override void RemoveSettings()
		{
			// Must match the key used by TimeIntervalSekunden.
			RemoveSetting("TimeIntervalSekunden");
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
