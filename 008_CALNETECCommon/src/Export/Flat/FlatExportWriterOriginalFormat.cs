/*
 * Serializable choice among text, binary and XML as the original format.
 */
namespace CALNETEC.Common.Export.Flat
{
	using System ;

	[Serializable]
	public enum FlatExportWriterOriginalFormat
	{
		TextFormat,
		Binary,
		XmlFormat
	}
}
