/*
 * Serializable two-way choice of whether principles are included or suppressed.
 */
namespace CALNETEC.Common.Infos
{
	using System ;

 	[Serializable]
	public enum GroupFilterType
	{
		IncludePrinciples,
		SupressPrinciples
 	}
 }
