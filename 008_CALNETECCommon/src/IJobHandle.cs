namespace CALNETEC.Common
{
	public interface IJobHandle
	{
		/// <summary>
		/// Blocks the caller until the job has produced its result.
		/// </summary>
		IJobResult WaitForResult();
	}
}
