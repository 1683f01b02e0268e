/*
 * Generic contract for producing a duplicate of type T from a shared Hashtable context and a
 * DuplicationTransformationTable.
 */
namespace CALNETEC.Common.Duplication
{
	using System.Collections ;

	public interface IDuplicatable <T>
	{
		T CloneAsDuplicate ( Hashtable yDuplicationContext, DuplicationTransformationTable yDTT ) ;
	}
}
