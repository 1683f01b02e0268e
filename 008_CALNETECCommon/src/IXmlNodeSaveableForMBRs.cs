namespace CALNETEC.Common
{
	/// <summary>
	/// Zusammenfassung für IXmlNodeSaveableForMBRs.
	/// </summary>
	public interface IXmlNodeSaveableForMBRs : IXmlNodeSaveable
	{
		/// <summary>
		/// These are whole-document text counterparts of the node-based read and write methods.
		/// </summary>
		void       ReadFromXmlString(string yXMLDocument);
		string     WriteToXmlString();
	}
}
