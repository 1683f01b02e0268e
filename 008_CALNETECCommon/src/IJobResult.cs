namespace CALNETEC.Common
{
	/// <summary>
	/// The result that IJobHandle.WaitForResult hands back.
	/// </summary>
	public interface IJobResult
	{
	}
}
