namespace CALNETEC.Common.IFilters
{
	/// <summary>
	/// HRESULTs handed back by the IFilter methods (PreserveSig); values must match the native codes.
	/// </summary>
	internal enum IFilterReturnCodes : uint
	{
		S_OK = 0,
		FILTER_E_END_OF_CHUNKS = 0x80041700,
		FILTER_E_NO_MORE_TEXT = 0x80041701,
		FILTER_E_NO_TEXT = 0x80041705,
		FILTER_S_LAST_TEXT = 0x00041709
	}
}
