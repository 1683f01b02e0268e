using System;

namespace CALNETEC.Common
{
	/// <summary>
	/// Zusammenfassung für IProgressSource.
	/// </summary>
	public interface IProgressSource
	{
		/// <summary>
		/// Pull model: callers ask for the current progress whenever they need it.
		/// </summary>
		IProgress GetProgress();
	}

	public interface IProgressSourceProvider
	{
		IProgressSource ProgressSource { get; }
	}
}
