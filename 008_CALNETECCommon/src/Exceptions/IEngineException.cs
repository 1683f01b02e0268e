/*
 * Lets an exception report, through one flag, whether it should count as caught.
 */
namespace CALNETEC.Common.Exceptions
{
	public interface IEngineException
	{
		bool ShouldCountAsCatched { get; }
	}
}
