/*
 * Maps a workstation host name to a Guid.
 */
namespace CALNETEC.Common.Net
{
	using System ;

	public interface IWorkstationIdTeller
	{
		Guid GetWorkstationIdFromHostName ( string yWorkstationHostName );
	}
}
