/*
 * Internal interop struct pairing a property set Guid with a PROPSPEC.
 */
namespace CALNETEC.Common.IFilters
{
	using System ;

	internal struct FULLPROPSPEC
	{
		public Guid guidPropSet ;
		public PROPSPEC psProperty ;
	}
}
