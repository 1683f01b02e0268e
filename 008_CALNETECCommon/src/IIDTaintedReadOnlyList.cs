namespace CALNETEC.Common
{
	/// <summary>
	/// Marks a list of IIDTaintedObject items that may be handed out for reading.
	/// </summary>
	public interface IIDTaintedReadOnlyList<T> where T : IIDTaintedObject
	{
	}
}
