/*
 * Disposable service lookup that returns an object for a requested Type.
 */
namespace CALNETEC.Common.Net
{
	using System ;

	public interface IManagerServiceProvider : IDisposable
	{
		object GetService ( Type yType );
	}
}
