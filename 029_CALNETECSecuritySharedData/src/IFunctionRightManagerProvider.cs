namespace CALNETEC.Security.Shared.Data
{
	/// <summary>
	/// Summary description for IFunctionRightManagerProvider.
	/// </summary>
	public interface IFunctionRightManagerProvider
	{
		/// <summary>
		/// Entry point through which callers reach the function right manager.
		/// </summary>
		IFunctionRightManager FunctionRightManager
		{
			get;
		}
	}
}
