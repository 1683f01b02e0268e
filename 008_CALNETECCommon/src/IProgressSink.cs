using System;

namespace CALNETEC.Common
{
	/// <summary>
	/// Zusammenfassung für IProgress.
	/// </summary>
	public interface IProgressSink
	{
		void SetProgress(IProgress yProgress);
	}

	public interface IProgressSinkEx : IProgressSink
	{
		/// <summary>
		/// yAlways asks for the update to be applied even when the sink would otherwise skip it.
		/// </summary>
		void SetProgress(IProgress yProgress, bool yAlways);
	}

	public interface IProgressSinkProvider
	{
		IProgressSink ProgressSink { get; }
	}


}
