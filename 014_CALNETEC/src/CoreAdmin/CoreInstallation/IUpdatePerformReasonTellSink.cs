namespace CALNETEC.CoreAdmin.CoreInstallation
{
	/// <summary>
	/// Nimmt die Gründe entgegen, die ein laufendes Update meldet (z.B. CoreInstallationManager.CallBacker,
	/// der sie in den Check-Job des Cores schreibt).
	/// </summary>
	public interface IUpdatePerformReasonTellSink
	{
		void TellReason(string yReason);
	}
}
