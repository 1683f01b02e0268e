namespace CALNETEC.Common
{
	#region PELMETRAListDataItemEventArgs: Delegates
	/// <summary>
	/// This is the usual event-handler shape: the sender plus PELMETRAListDataItemEventArgs.
	/// </summary>
	public delegate void PELMETRAListDataItemEventHandler(object sender, PELMETRAListDataItemEventArgs e);
	#endregion
}
