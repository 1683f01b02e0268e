/*
 * Enumerates storage entry kinds, with Undefiniert as 0 and the default.
 */
namespace CALNETEC.Common.WindowsStorage
{
	#region [ StorageEntryType ]

	public enum StorageEntryType
	{
		Undefiniert				= 0,

		StorageContainer		= 1,

		Stream					= 2,

		LockBytes				= 3,

		Property				= 4
	}
	#endregion
}
