namespace CALNETEC.Common
{
	/// <summary>
	/// Zusammenfassung für IXmlWriterWritable.
	/// </summary>
	public interface IXmlWriterWritable
	{
		/// <summary>
		/// The writing counterpart of IXmlReaderReadable, working through an XmlWriter.
		/// </summary>
		void WriteToXml(System.Xml.XmlWriter yWriter);
	}
}
