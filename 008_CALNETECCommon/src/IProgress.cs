using System;

namespace CALNETEC.Common
{
	/// <summary>
	/// Zusammenfassung für IProgress.
	/// </summary>
	#region IProgress Delegates
	public delegate void ProgressTellerDelegate(IProgress yProgress);
	#endregion

	public interface IProgress
	{
		/// <summary>Die maximale zum Vorgang gehörige Zählerhöhung.</summary>
		int MaxCount { get; set; }
		/// <summary>Die aktuelle zum Vorgang gehörige Zählerhöhung.</summary>
		int Count { get; set; }
		long MaxCountL { get; set; }
		long CountL { get; set; }
		/// <summary>Ein beliebiger Text, der den Vorgang beschreibt.</summary>
		string Status { get; set; }
		string SubStatus { get; set; }
		/// <summary>Die prozentual zum Vorgang fertige Menge.</summary>
		double PercentDouble { get; }
		int PercentInt { get; }
		/// <summary>Die eindeutige Kennung des Vorganges.</summary>
		Guid VorgangID { get; set; }

		void IncrementCount();
		void PushProgressAndSetMinMaxPercent(bool yResetCount = true);
		void PopProgress();
		void PopProgressAndIncrement();
	}
}
