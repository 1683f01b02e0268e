namespace CALNETEC.Common
{
	public interface ICancelSinkHandler
	{
		/// <summary>
		/// Receives the sink whose PerformCancel should be called to cancel.
		/// </summary>
		void SetCancelSink(ICancelSink ySink);
	}
}
