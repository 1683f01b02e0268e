namespace CALNETEC.Common
{
	/// <summary>
	/// Zusammenfassung für IXmlNodeSaveableAndDefaultable.
	/// </summary>
	public interface IXmlNodeSaveableAndDefaultable : IXmlNodeSaveable
	{
		/// <summary>
		/// True when the object holds only default values.
		/// </summary>
		bool IsDefault { get; }
	}
}
