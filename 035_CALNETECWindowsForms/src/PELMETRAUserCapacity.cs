namespace CALNETEC.Windows.Forms
{
	/// <summary>
	/// Capacity of the current user (<see cref="E2KGUIManager.UserCapacity"/>).
	/// </summary>
	public enum PELMETRAUserCapacity
	{
		Standard
	}
}
