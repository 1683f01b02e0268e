/*
 * Supplies a RepositoryManipulationBase for a given repository type and its settings.
 */
namespace CALNETEC.Common.SQL.Repositories
{
	public interface IRepositoryManipulationProvider
	{
		RepositoryManipulationBase GetManipulation(RepositoryType yRepoType, RepositorySettings ySettings);
	}
}
