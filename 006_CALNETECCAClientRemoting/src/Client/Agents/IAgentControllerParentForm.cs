#region Using-Direktiven


#endregion

namespace CALNETEC.CAClient.Remoting.Client.Agents
{
	/// <summary>
	/// Dieses Interface soll helfen, das verwendete Window (Fenster) in ein WindowsForm-Fenster
	/// oder auch in ein für Automatisierungen hilfreiches Konsolenwindow zu tauschen.
	/// </summary>
	public interface IAgentControllerParentForm
	{
		/// <summary>
		/// The controller checks IsDisposed and ContainsControl before RemoveControl, and calls
		/// Close when it is disposed.
		/// </summary>
		bool IsDisposed 
		{
			get; 
		}

		void AddControl(AgentStatusControl yControl);
		bool ContainsControl(AgentStatusControl yControl);
		void RemoveControl(AgentStatusControl yConrol);

		void Close();
	}
}
