namespace CALNETEC.Common
{
	public interface ICancelSink
	{
		/// <summary>
		/// Called to request cancellation of the work behind this sink.
		/// </summary>
		void PerformCancel();
	}
}
